/*
 * Runs the island context menu panel and its nine state controllers, one for each view on the
 * scene root. Init builds the controllers and resets the panel to hidden. Display hides the
 * current state, picks a new one from the item's mode or category, slides the panel in and hands
 * the item to that state. HideAll slides the panel out and then hides every state. Callers start
 * and stop a 50 ms repeating schedule that forwards Update to the current state, and back presses
 * are routed to that state as well.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

#pragma warning disable 618
namespace Alsanor.Adv5.Island
{
    public class IslandContextMenuController : SceneController<IslandContextMenuController, IslandContextMenuRoot>,
                                               IBackButtonHandler
    {
        /// <summary>
        /// Built once in Init; states are later looked up by concrete type with Find.
        /// </summary>
        private List<IContextMenuStateController> stateControllers;
        /// <summary>
        /// Null until the first Display and again after Dispose.
        /// </summary>
        private IContextMenuStateController currentState;

        /// <summary>
        /// Tracks whether the panel is shown or sliding in, so repeated show or hide calls are
        /// ignored.
        /// </summary>
        private bool isPanelVisible;

        /// <summary>
        /// The running show or hide tween; it is killed before another starts, so the two never
        /// overlap.
        /// </summary>
        private Sequence animationSequence;
        private IDisposable scheduledUpdate;

        #region InitializationMethods
        public override System.Collections.IEnumerator Init()
        {
            CreateStateControllers();
            // Reset runs before base.Init, so the panel starts inactive, transparent and
            // off-screen.
            Reset();
            return base.Init();
        }

        public override void Dispose()
        {
            StopUpdate();
            foreach (IContextMenuStateController stateController in stateControllers)
            {
                stateController.Dispose();
            }

            // After Dispose the state list is empty, so a later Display would find no state.
            stateControllers.Clear();
            currentState = null;

            base.Dispose();
        }

        #endregion

        public void Display(IsoItemState contextMenuItem)
        {
            // Hiding the previous state removes its listeners before the new state, possibly the
            // same one, displays again.
            HideCurrent();
            SwitchCurrentState(contextMenuItem);
            // If the panel is already visible, no tween plays and only the content inside it
            // changes.
            ShowContextMenuPanel();
            currentState.Display(contextMenuItem);
        }

        public void HideAll()
        {
            // Reset runs only when the out-tween finishes. If the panel is already hidden,
            // HideContextMenuPanel returns at once and Reset is skipped.
            HideContextMenuPanel(() => { Reset(); });
        }

        public void StartUpdate()
        {
            // The null check keeps repeated calls from stacking schedules; 50 ms with repeat on
            // gives about 20 updates a second.
            if (scheduledUpdate == null)
            {
                scheduledUpdate = Scheduler.Schedule(GetType() + "", Update, TimeSpan.FromMilliseconds(50), true);
            }
        }

        public void StopUpdate()
        {
            scheduledUpdate.SafeDispose();
            // Clearing the field lets a later StartUpdate schedule again.
            scheduledUpdate = null;
        }

        public void Update()
        {
            currentState.Update();
        }

        private void HideCurrent()
        {
            if (currentState != null)
            {
                currentState.Hide();
            }
        }

        public void CustomiseForFunnel()
        {
            // Only the placement state supports funnel customisation; for any other state this is
            // a no-op.
            if (currentState is ContextMenuPlacementViewController)
            {
                ContextMenuPlacementViewController viewController = currentState as ContextMenuPlacementViewController;
                viewController.CustomiseForFunnel();
            }
        }

        public void RevertFunnelCustomisation()
        {
            if (currentState is ContextMenuPlacementViewController)
            {
                ContextMenuPlacementViewController viewController = currentState as ContextMenuPlacementViewController;
                viewController.RevertFunnelCustomisation();
            }
        }

        #region AnimationMethods

        private void ShowContextMenuPanel()
        {
            if (isPanelVisible)
            {
                return;
            }

            // The root is activated before tweening so the slide-in is visible.
            SceneRoot.gameObject.SetActive(true);
            isPanelVisible = true;

            if (animationSequence != null)
            {
                animationSequence.Kill();
            }

            ContextMenuPanelAnimationData animationData = SceneRoot.ContextMenuAnimationsAndEffectsView.ContextMenuPanelAnimationData;
            animationSequence = DOTween.Sequence();
            // The slide to Y 0 and the fade to alpha 1 are joined, so both run together over
            // InAnimationDuration.
            animationSequence.Append(SceneRoot.Panel.DOAnchorPosY(0, animationData.InAnimationDuration, false).SetEase(animationData.MoveInAnimationEase));
            animationSequence.Join(SceneRoot.PanelCanvasGroup.DOFade(1f, animationData.InAnimationDuration).SetEase(animationData.FadeInAnimationEase));
            animationSequence.Play();
        }

        private void HideContextMenuPanel(Action callback)
        {
            if (!isPanelVisible)
            {
                return;
            }

            // Cleared at once, so a Display during the slide-out starts the in-tween. Its Kill
            // then drops the pending callback, so Reset does not run.
            isPanelVisible = false;
            if (animationSequence != null)
            {
                animationSequence.Kill();
            }

            ContextMenuPanelAnimationData animationData = SceneRoot.ContextMenuAnimationsAndEffectsView.ContextMenuPanelAnimationData;
            animationSequence = DOTween.Sequence();
            // Slides the panel to PanelOutYPosition while it fades to alpha 0, both over
            // OutAnimationDuration.
            animationSequence.Append(SceneRoot.Panel.DOAnchorPosY(animationData.PanelOutYPosition, animationData.OutAnimationDuration, false).SetEase(animationData.MoveOutAnimationEase));
            animationSequence.Join(SceneRoot.PanelCanvasGroup.DOFade(0f, animationData.OutAnimationDuration).SetEase(animationData.FadeOutAnimationEase));

            // Appended after the joined tweens, so the callback fires only once both have
            // finished.
            animationSequence.AppendCallback(() =>
            {
                callback();
            });
            animationSequence.Play();
        }
        #endregion

        #region                                                  Utility

        private void CreateStateControllers()
        {
            // Each controller receives its matching view from the scene root through the injection
            // factory.
            stateControllers = new List<IContextMenuStateController>
            {
                InjectionFactory.Create<ContextMenuDecorationsViewController>(SceneRoot.DecorationsView),
                InjectionFactory.Create<ContextMenuBuildingsViewController>(SceneRoot.BuildingsView),
                InjectionFactory.Create<ContextMenuPlacementViewController>(SceneRoot.PlacementView),
                InjectionFactory.Create<ContextMenuMovementViewController>(SceneRoot.MovementView),
                InjectionFactory.Create<ContextMenuObstaclesViewController>(SceneRoot.ObstaclesView),
                InjectionFactory.Create<ContextMenuTimerViewController>(SceneRoot.TimerView),
                InjectionFactory.Create<ContextMenuConstructionViewController>(SceneRoot.ConstructionView),
                InjectionFactory.Create<ContextMenuRegionViewController>(SceneRoot.RegionView),
                InjectionFactory.Create<ContextMenuLandmarksViewController>(SceneRoot.LandmarksView)
            };
        }

        private void Reset()
        {
            foreach (IContextMenuStateController stateController in stateControllers)
            {
                stateController.Hide();
            }

            // Snaps to the same hidden pose the show tween starts from: alpha 0, Y at
            // PanelOutYPosition, and the root inactive.
            SceneRoot.PanelCanvasGroup.alpha = 0;
            {
                ContextMenuPanelAnimationData animationData = SceneRoot.ContextMenuAnimationsAndEffectsView.ContextMenuPanelAnimationData;
                SceneRoot.Panel.anchoredPosition = new UnityEngine.Vector2(
                SceneRoot.Panel.anchoredPosition.x, animationData.PanelOutYPosition);
                SceneRoot.gameObject.SetActive(false);
            }
        }

        private void SwitchCurrentState(IsoItemState isoItem)
        {
            // The order of checks matters: modes come before upgrades, and upgrades come before
            // category. A level-0 item that is upgrading gets the construction view, and a level-2
            // item that is upgrading gets the timer view. An idle level-2 building gets the
            // buildings view.
            if (isoItem.IsInPlacementMode)
            {
                currentState = stateControllers.Find((o) => o is ContextMenuPlacementViewController);
            }
            else if (isoItem.IsInMovementMode)
            {
                currentState = stateControllers.Find((o) => o is ContextMenuMovementViewController);
            }
            else if (isoItem.IsUpgradeInProgress && isoItem.Level < 1)
            {
                currentState = stateControllers.Find((o) => o is ContextMenuConstructionViewController);
            }
            else if (isoItem.IsUpgradeInProgress)
            {
                currentState = stateControllers.Find((o) => o is ContextMenuTimerViewController);
            }
            else if (isoItem.Config.Category == IsoItemCategory.Region)
            {
                currentState = stateControllers.Find((o) => o is ContextMenuRegionViewController);
            }
            else if (isoItem.Config.Category == IsoItemCategory.Building)
            {
                currentState = stateControllers.Find((o) => o is ContextMenuBuildingsViewController);
            }
            else if (isoItem.Config.Category == IsoItemCategory.Decoration)
            {
                currentState = stateControllers.Find((o) => o is ContextMenuDecorationsViewController);
            }
            else if (isoItem.Config.Category == IsoItemCategory.Obstacle)
            {
                currentState = stateControllers.Find((o) => o is ContextMenuObstaclesViewController);
            }
            else if (isoItem.Config.Category == IsoItemCategory.Landmark)
            {
                currentState = stateControllers.Find((o) => o is ContextMenuLandmarksViewController);
            }
        }
        #endregion

        public void OnBackButton()
        {
            // Back presses are ignored until a state has been chosen.
            if (currentState != null)
            {
                currentState.OnBackButton();
            }
        }
    }
}
