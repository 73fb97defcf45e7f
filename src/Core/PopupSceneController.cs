using System;
using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A popup: its root stays inactive until Display, which fades it in and grows the panel out of
    /// the origin; Hide plays that backwards and deactivates the root. Display and Hide start at
    /// once, and the enumerator they return ends when the animation has.
    /// </summary>
    public abstract class PopupSceneController<TCtrl, TRoot> : SceneController<TCtrl, TRoot>, IBackButtonHandler
        where TCtrl : ISceneController
        where TRoot : PopupSceneRoot<TRoot, TCtrl>
    {
        protected const float AnimationDuration = 0.25f;
        private const float HiddenScale = 0.5f;

        /// <summary>
        /// While set, the back button closes the popup through OnCloseAction.
        /// </summary>
        protected bool isBackButtonActive;

        private RectTransform origin;
        private Vector3 panelPosition;
        private Vector3 panelScale = Vector3.one;
        private bool hasPanelState;
        private Future<object> animation;

        [Inject]
        public ITrackingService TrackingService { protected get; set; }

        public override void SetSceneRoot(SceneRoot sceneRoot)
        {
            base.SetSceneRoot(sceneRoot);
            SceneRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// The back button closes the popup while its listeners are on.
        /// </summary>
        public void OnBackButton()
        {
            if (isBackButtonActive)
            {
                OnCloseAction();
            }
        }

        protected virtual IEnumerator Display(RectTransform origin = null)
        {
            this.origin = origin;
            if (SceneRoot.PopupPanel != null && !hasPanelState)
            {
                panelPosition = SceneRoot.PopupPanel.position;
                panelScale = SceneRoot.PopupPanel.localScale;
                hasPanelState = true;
            }

            SceneRoot.gameObject.SetActive(true);
            return Animate(0f, 1f, origin != null, null);
        }

        /// <summary>
        /// With resetPivot the panel shrinks back into the origin it came from; otherwise it fades
        /// where it is. onHidden runs once the root is inactive.
        /// </summary>
        protected virtual IEnumerator Hide(bool resetPivot = true, Action onHidden = null)
        {
            isBackButtonActive = false;
            return Animate(1f, 0f, resetPivot && origin != null, () =>
            {
                SceneRoot.gameObject.SetActive(false);
                RestorePanel();
                if (onHidden != null)
                {
                    onHidden();
                }
            });
        }

        protected virtual IEnumerator HideAndAwait()
        {
            return Hide();
        }

        protected override void AddListeners()
        {
            isBackButtonActive = true;
        }

        protected override void RemoveListeners()
        {
            isBackButtonActive = false;
        }

        protected virtual void OnCloseAction()
        {
            RemoveListeners();
            Hide();
        }

        /// <summary>
        /// The panel part of the animation; a full-screen popup only fades.
        /// </summary>
        protected virtual void AnimatePanel(float visibility, bool fromOrigin)
        {
            if (SceneRoot.PopupPanel == null)
            {
                return;
            }

            SceneRoot.PopupPanel.localScale = panelScale * Mathf.Lerp(HiddenScale, 1f, visibility);
            if (fromOrigin)
            {
                SceneRoot.PopupPanel.position = Vector3.Lerp(origin.position, panelPosition, visibility);
            }
        }

        private IEnumerator Animate(float from, float to, bool fromOrigin, Action onDone)
        {
            animation.SafeDispose();
            animation = Coroutines.Coroutines.Start(Animation(from, to, fromOrigin, onDone));
            return animation.Await();
        }

        private IEnumerator Animation(float from, float to, bool fromOrigin, Action onDone)
        {
            for (float time = 0f; time < AnimationDuration; time += Time.deltaTime)
            {
                ApplyVisibility(Mathf.Lerp(from, to, time / AnimationDuration), fromOrigin);
                yield return null;
            }

            ApplyVisibility(to, fromOrigin);
            if (onDone != null)
            {
                onDone();
            }
        }

        private void ApplyVisibility(float visibility, bool fromOrigin)
        {
            if (SceneRoot == null)
            {
                return;
            }

            if (SceneRoot.RootCanvasGroup != null)
            {
                SceneRoot.RootCanvasGroup.alpha = visibility;
            }

            AnimatePanel(visibility, fromOrigin && origin != null);
        }

        private void RestorePanel()
        {
            if (SceneRoot.PopupPanel != null && hasPanelState)
            {
                SceneRoot.PopupPanel.localScale = panelScale;
                SceneRoot.PopupPanel.position = panelPosition;
            }
        }
    }
}
