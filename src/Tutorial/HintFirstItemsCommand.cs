/*
 * Loads the funnel gestures scene additively and initialises it, then hints the first three items
 * one after another. For each item, it waits for a delay or until that many items are found, shows
 * a tap on one active item, waits until that count is reached, and hides all gestures. Delays run
 * on the scene scoring clock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Coroutines;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using UnityEngine.SceneManagement;

namespace Alsanor.Adv5.Tutorial
{
	public class HintFirstItemsCommand : ICommandAsync
	{
		/// <summary>
		/// The first hint waits half a second; the second and third each wait 15 seconds from when
		/// the previous item was found.
		/// </summary>
		const float InitialDelay = 0.5f;
		const float FurtherDelay = 15f;

		FunnelSceneGesturesController gesturesController;

		[Inject]
		public HiddenObjectSceneController HiddenObjectSceneController { private get; set; }

		[Inject]
		public HiddenObjectUIController HiddenObjectUIController { private get; set; }

		[Inject]
		public SceneLoader SceneLoader { private get; set; }

		[Inject]
		public HiddenObjectSession HiddenObjectSession { private get; set; }

		[Inject]
		public SceneScoring SceneScoring { private get; set; }

		public HintFirstItemsCommand()
		{
		}

		public IEnumerator Execute()
		{
			// Sorting order is one below the item UI canvas, so the gestures draw behind it.
			return SceneLoader
				.Load<FunnelSceneGesturesController>(typeof(FunnelSceneGesturesRoot), LoadSceneMode.Additive, true)
				.ContinueWith(controller => gesturesController = controller)
				.ContinueWith(() => gesturesController.Init(
					HiddenObjectSceneController.SceneRoot.Camera,
					HiddenObjectUIController.SceneRoot.Canvas.sortingOrder - 1
				))
				.ContinueWith(() => WaitAndHintItem(1, InitialDelay))
				.ContinueWith(() => WaitAndHintItem(2, FurtherDelay))
				.ContinueWith(() => WaitAndHintItem(3, FurtherDelay))
			;
		}

		IEnumerator WaitAndHintItem(int itemNumber, float delay)
		{
			return DelayForItem(itemNumber, delay)
				.ContinueWith(() => HintItem(itemNumber))
				.ContinueWith(() => WaitForItemPicked(itemNumber))
				.ContinueWith(() => gesturesController.HideAll(true));
		}

		IEnumerator DelayForItem(int itemNumber, float delay)
		{
			var startTimeInMilliseconds = SceneScoring.GetTimeInMilliseconds();
			var delayInMilliseconds = ((int)(delay * 1000));
			// Ends on whichever comes first: the delay passing on the scoring clock, or itemNumber
			// items being found. For example, item 2 with delay 15 waits until 15000 ms pass or
			// two items are found.
			while (SceneScoring.GetTimeInMilliseconds() - startTimeInMilliseconds < delayInMilliseconds && HiddenObjectSession.ItemsFound < itemNumber)
			{
				yield return null;
			}
		}

		void HintItem(int itemNumber)
		{
			// Skips the hint if the player already found this many items during the delay.
			if (HiddenObjectSession.ItemsFound >= itemNumber) return;

			var controllers = HiddenObjectUIController.GetItmeNameViewControllers();
			// Prefers the first active item that is a clue; otherwise it falls back to the active
			// item with the highest UntouchedCounter, and shows nothing if neither exists.
			var currentFirstItemController = controllers
				.Where(c => HiddenObjectSession.ActiveItems.Contains(c.Item))
				.FirstOrDefault(c => c.Item != null && c.Item.IsClue());

			if (currentFirstItemController == null)
			{
				currentFirstItemController = controllers.Where(c => HiddenObjectSession.ActiveItems.Contains(c.Item)).OrderByDescending(c => c.UntouchedCounter).FirstOrDefault();
			}

			if (currentFirstItemController!=null)
			{
				this.gesturesController.ShowTap(currentFirstItemController.Item.Origin.transform);
			}
		}

		IEnumerator WaitForItemPicked(int itemNumber)
		{
			while (HiddenObjectSession.ItemsFound < itemNumber)
				yield return null;
		}
	}
}
