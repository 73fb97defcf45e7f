/*
 * Readies the island for the funnel: it turns the HUD back on, blocks touch, loads the speech
 * bubble scene additively, then swaps the island UI. The HUD is switched on as soon as Execute is
 * called, before the returned coroutine is stepped.
 */
using System.Collections;
using Alsanor.Coroutines;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;

namespace Alsanor.Adv5.Tutorial
{
	public class PrepareIslandForFunnelCommand : ICommandAsync
	{
		[Inject]
		public HudController HudController { private get; set; }

		[Inject]
		public SceneLoader SceneLoader { private get; set; }

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		public PrepareIslandForFunnelCommand()
		{
		}

		public IEnumerator Execute()
		{
			HudController.SceneRoot.gameObject.SetActive(true);

			return InjectionFactory.Create<BlockTouchInFunnelCommand>().Execute()
				.ContinueWith(() => InitSpeechBubbleController())
				.ContinueWith(() => InjectionFactory.Create<SwapIslandUICommand>().Execute());
		}

		IEnumerator InitSpeechBubbleController()
		{
			return SceneLoader.Load<FunnelSpeechBubbleController>(typeof(FunnelSpeechBubbleRoot), LoadSceneMode.Additive, false);
		}

	}
}
