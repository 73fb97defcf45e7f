/*
 * Loads the photobook scene additively as a coroutine and, once the load yields its controller,
 * initializes that controller with the RectTransform it was opened from.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
	public class OpenPhotobookCommand : ICommand
	{
		private readonly RectTransform origin;

		public OpenPhotobookCommand(RectTransform origin)
		{
			this.origin = origin;
		}

		[Inject] public SceneLoader SceneLoader { private get; set; }
		[Inject] public TutorialStateService TutorialStateService { private get; set; }
		[Inject] public IGameStateService GameStateService { private get; set; }

		public void Execute()
		{
			// StartAndCatch starts the chain without waiting for it. Execute returns before the
			// photobook is loaded or Init has run.
			Coroutines.Coroutines.ContinueWith(
				SceneLoader.Load<PhotobookController>(typeof(PhotobookRoot),
						LoadSceneMode.Additive, true),
				controller => controller.Init(origin)
			).StartAndCatch();
		}
	}
}
