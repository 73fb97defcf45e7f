/*
 * Controls one scene card in the scene browser. Init must run first, because it casts the view to
 * SceneCard and stores the selection callback. Setup then stores the scene config, sets the name,
 * starts the thumbnail download and chooses an animator trigger and button look from the scene and
 * energy state. Unlocked scenes get click listeners during Setup, while locked ones get them only
 * through UnlockSceneCard. Reset clears triggers, sprite, listeners and the pending download so
 * the card can be set up for another scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using static Alsanor.Adv5.Core.AwaitConstants;
using Object = UnityEngine.Object;

namespace Alsanor.Adv5.SceneBrowser
{
    public abstract class SceneCardController : SceneBrowserCardController
    {
        /// <summary>
        /// Trigger hashes are computed once per instance. The card's animator controller must
        /// define triggers with these exact names.
        /// </summary>
        private readonly int unlockedTrigger = Animator.StringToHash("unlocked");
        private readonly int masteredTrigger = Animator.StringToHash("mastered");
        private readonly int lockedByCluesTrigger = Animator.StringToHash("locked_by_clues");
        private readonly int unlockingTrigger = Animator.StringToHash("unlocking_clues");

        [Inject] public SceneStateService SceneStateService { protected get; set; }

        [Inject] public EnergyStateService EnergyStateService { private get; set; }

        protected Alsanor.Adv5.Services.SceneConfig SceneConfig;
        private SceneCard view;
        private Action<Services.SceneConfig, Button> onSceneSelected;
        /// <summary>
        /// Kept so that Reset can dispose a running thumbnail download before the card is reused.
        /// </summary>
        private Future<object> thumbnailDownloadFuture;

        /// <summary>
        /// Depends on SceneConfig, so it is only meaningful after Setup.
        /// </summary>
        protected bool IsUnlocked => SceneStateService.HasUnlocked(SceneConfig.SceneId);

        public virtual void Init(
                SceneBrowserCard baseView,
                RectTransform leftCardPosition,
                RectTransform rightCardPosition,
                Action<Services.SceneConfig, Button> onSceneSelected
        )
        {
            // A direct cast: a base view that is not a SceneCard throws InvalidCastException here.
            view = (SceneCard)baseView;
            this.onSceneSelected = onSceneSelected;
            base.Init(baseView, leftCardPosition, rightCardPosition);
        }

        public override void Dispose()
        {
            base.Dispose();
            // Reset runs after the base dispose, so triggers, listeners and the download are
            // cleared last.
            Reset();
        }

        public virtual void Reset()
        {
            ResetTriggers();
            view.ScenePreview.sprite = null;

            // RemoveAllListeners drops every listener on both buttons, not only those AddListeners
            // added, so a later Setup does not stack duplicate handlers.
            view.Button.onClick.RemoveAllListeners();
            view.CardButton.onClick.RemoveAllListeners();

            thumbnailDownloadFuture.SafeDispose();
        }

        public virtual void Setup(Services.SceneConfig sceneConfig)
        {
            SceneConfig = sceneConfig;
            view.Description.text = LocalisationService.GetSceneName(sceneConfig.SceneId);

            // The download runs as its own coroutine while the rest of Setup continues. The
            // preview stays empty until the sprite arrives.
            thumbnailDownloadFuture = DownloadThumbnail().StartAndCatch();

            SetupAnimState();
            // Runs on every Setup, so the play button always shows the discount state as it is at
            // setup time.
            UpdateSceneCardDiscountState();
        }

        private void AddListeners()
        {
            view.Button.onClick.AddListener(InvokeSceneSelected);
            // The card button's listener takes an argument and discards it. Both buttons end in
            // the same callback with the config and the play button.
            view.CardButton.onClick.AddListener(data => InvokeSceneSelected());
        }

        private void InvokeSceneSelected()
        {
            onSceneSelected.Invoke(SceneConfig, view.Button);
        }

        /// <summary>
        /// Unlike an iterator, this method sets the trigger, adds listeners and highlights the
        /// button as soon as it is called. The returned enumerator only waits WaitOneSecond, for
        /// callers that yield on it.
        /// </summary>
        public virtual IEnumerator UnlockSceneCard()
        {
            Unlocking();
            AddListeners();

            HighlightButton(true);

            return Coroutines.Coroutines.Yield(WaitOneSecond);
        }

        /// <summary>
        /// Read from the innermost call outward. It clears the preview, shows the loading
        /// indicator, runs the download command with the indicator image, puts the returned sprite
        /// on the preview, and then hides the indicator.
        /// </summary>
        private IEnumerator DownloadThumbnail() =>
                Coroutines.Coroutines.ContinueWith(
                Coroutines.Coroutines.ContinueWith(
                        Coroutines.Coroutines.ContinueWith(
                                Coroutines.Coroutines.ContinueWith(
                                        SetThumbnail(null),
                                        () => {
                                            view.LoadingIndicatorContainer.SetActive(true);
                                        }
                                ),
                                () =>
                                        InjectionFactory.Create<DownloadSceneThumbnailCommand>(
                                                SceneConfig,
                                                view.LoadingIndicator
                                        ).Execute()
                        ),
                        (Sprite sprite) => {
                            return SetThumbnail(sprite);
                        }
                ),
                () => {
                    view.LoadingIndicatorContainer.SetActive(false);
                }
        );

        /// <summary>
        /// Unlocked and mastered plays mastered, and unlocked alone plays unlocked; both become
        /// clickable. Locked with enough flowers or stars plays locked_by_clues. Anything else is
        /// left to the subclass's LockByProgress.
        /// </summary>
        private void SetupAnimState()
        {
            if (IsUnlocked) {
                if (SceneStateService.GetScene(SceneConfig.SceneId).IsMastered()) {
                    Master();
                } else {
                    Unlock();
                }

                AddListeners();
            } else if (SceneStateService.HasEnoughFlowersOrStars(SceneConfig)) {
                LockByClues();
            } else {
                LockByProgress();
            }
        }

        /// <summary>
        /// Subclasses choose the text and trigger for a card that is still short of flowers or
        /// stars, usually through Lock.
        /// </summary>
        protected abstract void LockByProgress();

        private void LockByClues()
        {
            Lock(LocalisationService.GetText("popup.scene_browser.locked_find_previous"), lockedByCluesTrigger);
        }

        /// <summary>
        /// Fills both locked texts and then fires the trigger given by the caller.
        /// </summary>
        protected void Lock(string lockText, int trigger)
        {
            view.LockedText.text = lockText;
            view.LockedButtonText.text = LocalisationService.GetText("popup.scene_browser.locked_button");
            view.Animator.SetTrigger(trigger);
        }

        private void Unlocking()
        {
            view.Animator.SetTrigger(unlockingTrigger);
        }

        private void Unlock()
        {
            view.Animator.SetTrigger(unlockedTrigger);
        }

        private void Master()
        {
            view.Animator.SetTrigger(masteredTrigger);
        }

        private void ResetTriggers()
        {
            // Clears pending triggers so that a trigger set for a previous scene cannot fire after
            // the card is reused.
            view.Animator.ResetAllTriggers();
        }

        /// <summary>
        /// The sprite is assigned at call time. The empty enumerator only lets this method sit
        /// inside the coroutine chain, and passing null clears the preview.
        /// </summary>
        private IEnumerator SetThumbnail(Sprite sprite)
        {
            view.ScenePreview.sprite = sprite;
            return Coroutines.Coroutines.Empty();
        }

        /// <summary>
        /// Reads the discount flag and the per-scene energy cost each time it runs. The label fills
        /// the icon_energy and amount placeholders, and the sprite switches between DiscountButton
        /// and DefaultButton.
        /// </summary>
        public void UpdateSceneCardDiscountState()
        {
            var isDiscount = EnergyStateService.AreScenesDiscounted();

            view.ButtonText.text = LocalisationService.GetText("popup.scene_browser.play_button",
                                                               "icon_energy",
                                                               TextMeshProConstants.Energy.ToFormattedString(),
                                                               "amount",
                                                               EnergyStateService.GetEnergyPerScene());
            view.Button.image.sprite = isDiscount ? view.DiscountButton : view.DefaultButton;
        }
    }
}
