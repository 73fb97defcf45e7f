/*
 * Shows a construction scaffold over an item and, once its upgrade is ready, plays the animation
 * that reveals the item. One of the two Init methods binds the state, item view controller and
 * scaffold view, then starts a per-second scheduler check. When the upgrade is ready that check
 * fires the display trigger and stops itself. RemoveConstruction, run as a coroutine, then reveals
 * the item in step with animation events and destroys the scaffold.
 */
using System;
using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
	public class IsoItemConstructionViewController : IDisposable
	{
		[Inject]
		public IScheduler Scheduler { get; set; }

		private static readonly int DisplayTrigger = Animator.StringToHash("display");
		private static readonly int FinishTrigger = Animator.StringToHash("finish");

		private IsoItemState isoItem;
		private IsoItemViewController viewController;
		private IsoItemConstructionView view;
		private IDisposable scheduleAction;

		/// <summary>
		/// Landmarks stay visible under the scaffold; every other category is hidden until
		/// DisplayItem reveals it during removal.
		/// </summary>
		public void InitInitial(IsoItemState isoItem, IsoItemViewController viewController, IsoItemConstructionView view)
		{
			Init(isoItem, viewController, view);

			if (isoItem.Config.Category != IsoItemCategory.Landmark)
			{
				viewController.SetItemVisible(false);
			}
		}

		/// <summary>
		/// An upgrade keeps the existing item visible behind the scaffold.
		/// </summary>
		public void InitUpgrade(IsoItemState isoItem, IsoItemViewController viewController, IsoItemConstructionView view)
		{
			Init(isoItem, viewController, view);
			viewController.SetItemVisible(true);
		}

		public void Dispose()
		{
			scheduleAction.SafeDispose();
		}

		public IEnumerator RemoveConstruction()
		{
			// The waiter is created before the finish trigger is set, so it is already listening
			// when the BowOpened event arrives.
			var waitForAnimation = new WaitForAnimationState<AnimationState>(view.AnimationEventDispatcher, AnimationState.Default);

			view.Animator.SetTrigger(FinishTrigger);

			// 1. wait for bow to be open
			// 2. show structure
			// 3. play confetti animation
			// 4. wait for animation end
			// 5. destroy view

			return waitForAnimation.Await(AnimationState.BowOpened)
				.ContinueWith(() => DisplayItem())
				.ContinueWith(() => HideConstruction())
				.ContinueWith(() => PlayConfettiParticles())
				.ContinueWith(() => waitForAnimation.Await(AnimationState.Finished))
				.ContinueWith(() => waitForAnimation.Dispose())
				.ContinueWith(() => view.DestroyOwner());
		}

		private void SetConstructionParticleSorting(int sortingOrder)
		{
			// Inactive children are included because the confetti object stays inactive until
			// PlayConfettiParticles.
			var rendererList = view.ConstructionConfetti.GetComponentsInChildren<ParticleSystemRenderer>(true);

			foreach (var r in rendererList)
			{
				r.sortingOrder = sortingOrder;
			}
		}

		private void PlayConfettiParticles()
		{
			view.ConstructionConfetti.gameObject.SetActive(true);
		}

		/// <summary>
		/// Offsets come from IsoItemSortingOrder: for base 100, back gets 99, behind the item at
		/// 100, while front, glow, bow, bow animation and particles get 103 to 107, above the item
		/// animation at 102.
		/// </summary>
		public void SetSortingOrder(int sortingOrder)
		{
			if (view.BackSprite != null)
			{
				view.BackSprite.sortingOrder = sortingOrder + IsoItemSortingOrder.ConstructionBack;
			}
			view.FrontSprite.sortingOrder = sortingOrder + IsoItemSortingOrder.ConstructionFront;

			view.GlowSprite.sortingOrder = sortingOrder + IsoItemSortingOrder.ConstructionGlow;
			view.BowSprite.sortingOrder = sortingOrder + IsoItemSortingOrder.ConstructionBow;
			view.BowSeqSprite.sortingOrder = sortingOrder + IsoItemSortingOrder.ConstructionBowAnimation;
			SetConstructionParticleSorting(sortingOrder + IsoItemSortingOrder.ConstructionParticles);
		}

		public void SetBowHighlight()
		{
			SpriteEffectFactory.AddButtonHighlight(view.BowSeqSprite.gameObject);
		}

		public void RemoveBowHighlight()
		{
			SpriteEffectFactory.RemoveButtonHighlight(view.BowSeqSprite.gameObject);
		}

		private void Init(IsoItemState isoItem, IsoItemViewController viewController, IsoItemConstructionView view)
		{
			this.isoItem = isoItem;
			this.viewController = viewController;
			this.view = view;
			
			view.ConstructionConfetti.gameObject.SetActive(false);

			// StartTimer runs before OnSchedule so scheduleAction exists when OnSchedule disposes
			// it; the direct call makes an already finished upgrade show at once instead of a
			// second later.
			SetSortingOrder(Grid.SortingOrder(isoItem));
			StartTimer();
			OnSchedule();
		}

		private void StartTimer()
		{
			string timerName = string.Format("construction: {0} at: {1},{2}",
				isoItem.Id,
				isoItem.Origin.X,
				isoItem.Origin.Y);

			scheduleAction = Scheduler.ScheduleSecond(timerName, OnSchedule);
		}

		private void DisplayItem()
		{
			viewController.SetItemVisible(true);
		}

		private void HideConstruction()
		{
			if (view.BackSprite != null)
			{
				view.BackSprite.enabled = false;
			}
			
			view.FrontSprite.enabled = false;
		}

		/// <summary>
		/// Runs every second until the upgrade can be finished, then fires the display animation
		/// once and cancels its own schedule.
		/// </summary>
		private void OnSchedule()
		{
			if (isoItem.IsUpgradeReadyToBeFinished(Scheduler.UtcNow))
			{
				view.Animator.SetTrigger(DisplayTrigger);
				scheduleAction.Dispose();
			}
		}

		/// <summary>
		/// Default is -1, so BowOpened and Finished take the values 0 and 1.
		/// </summary>
		private enum AnimationState
		{
			Default = -1,
			BowOpened,
			Finished
		}
	}
}
