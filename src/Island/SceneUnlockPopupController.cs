using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NLog;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Shared;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;
using Logger = NLog.Log;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Popup for a newly unlocked scene. The thumbnail and the scene name are shown only when all
    /// previous clues are found, and a generic numbered title is shown otherwise.
    /// </summary>
    public class SceneUnlockPopupController : PopupSceneController<SceneUnlockPopupController, SceneUnlockPopupRoot>
    {
        /// <summary>
        /// Seconds before the entrance animation starts.
        /// </summary>
        private const float TweenDelay = 0.5f;
        /// <summary>
        /// Seconds for the fly-in, fade and scale tweens and the character transition.
        /// </summary>
        private const float TweenTime = 0.3f;
        /// <summary>
        /// The panel grows from 80% to full size during the entrance.
        /// </summary>
        private const float StartScale = 0.8f;

        private readonly Logger Log = Logger.Logger<SceneUnlockPopupController>();

        [Inject] public AssetBundleService AssetBundleService { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public FeatureTriggerController FeatureTriggerController { private get; set; }
        [Inject] public IslandUIController IslandUIController { private get; set; }
        [Inject] public BlurController BlurController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }

        private readonly int ShowPopupTrigger = Animator.StringToHash("DisplayPopup");
        private readonly int ThumbnailLoadedParameter = Animator.StringToHash("ThumbnailLoaded");
        private readonly int HasAllPreviousCluesParameter = Animator.StringToHash("HasAllPreviousClues");

        private SceneConfig config;
        private Sequence showPopupSequence;
        private Future loadingFuture;
        private bool previousCluesFound;
        private UICharacterController uiCharacterController;

        public IEnumerator Init(SceneConfig sceneConfig)
        {
            config = sceneConfig;

            // This flag decides the text, button label, thumbnail download and animator parameters
            // below.
            previousCluesFound = SceneStateService.CanBeUnlocked(config.SceneId);

            ErrorAnalyticsService.AddBreadcrumb($"scene unlock popup [{config.SceneId}] can get unlocked: {previousCluesFound}");
            Log.Info($"Unlock new scene: {config.SceneId} found previous Clues:{previousCluesFound}");

            InitText();
            InitCharacterController();

            BlurController.Blur(BlurCamera.Isometry, GetType());

            InjectionFactory.Create<HideIslandSideUICommand>().Execute();

            IslandTooltipsController.Hide();

            if (previousCluesFound)
            {
                // The download starts before Display, so it runs alongside the entrance animation.
                // When the flag is false, loadingFuture stays null.
                loadingFuture = DownloadThumbnail().StartAndCatch();
            }

            // base.Init runs only after the entrance has started, and listeners are added later by
            // animation event 1.
            return Display().ContinueWith(() => base.Init());
        }

        public override void Dispose()
        {
            uiCharacterController.SafeDispose();
            // Cancels a thumbnail download that is still pending when the popup closes.
            loadingFuture.SafeDispose();
            SceneRoot.AnimationEventDispatcher.SafeDispose();
            
            base.Dispose();
        }

        private void InitText()
        {
            // Used both for the visible scene number and as the "amount" parameter of the generic
            // title.
            var globalSceneNumber = config.GetGlobalSceneNumber();
            if (previousCluesFound)
            {
                SceneRoot.SceneName.text = LocalisationService.GetSceneName(config.SceneId);
            }
            else
            {
                SceneRoot.SceneName.text = LocalisationService.GetText("popup.scene_unlocked.title_generic", "amount", globalSceneNumber);
            }
            SceneRoot.SceneNumber.text = globalSceneNumber.ToString();
            SceneRoot.InvestigateButtonText.text = LocalisationService.GetText(previousCluesFound
                                                                                   ? "popup.scene_unlocked.play_button"
                                                                                   : "popup.scene_unlocked.play_previous_button");
            SceneRoot.PlayPreviousSceneText.text = LocalisationService.GetText("popup.scene_unlocked.play_previous");
        }

        private void InitCharacterController()
        {
            // One above the first child canvas, so the character renders in front of the popup.
            var canvasOrderOffset = SceneRoot.GetComponentInChildren<Canvas>().sortingOrder + 1;
            uiCharacterController = InjectionFactory.Create<UICharacterController>();
            uiCharacterController.Init(SceneRoot.CharacterContainer, "june", "happy", 1, 75, LayerConstants.UI, canvasOrderOffset);
        }

        private IEnumerator DownloadThumbnail()
        {
            SceneRoot.LoadingIndicator.fillAmount = 0;

            var downloadMonitor = new DownloadMonitor();
            // Each progress report tweens the indicator over 0.1 s rather than snapping to it.
            downloadMonitor.OnProgress += (assetBundle, progress) => { SceneRoot.LoadingIndicator.DOFillAmount(progress, 0.1f); };

            return DownloadAssetBundle(downloadMonitor);
        }

        private IEnumerator DownloadAssetBundle(DownloadMonitor downloadMonitor)
        {
            return AssetBundleService.LoadAssetAsync<Sprite>(
                                         config.ChapterThumbnailsAssetBundleName(),
                                         config.ChapterThumbnailsAssetName(),
                                         downloadMonitor)
                                     .Catch(exception =>
                                            {
                                                // A failed load is swallowed and continues with a
                                                // null sprite, so SetThumbnail still runs.
                                                Log.Warn("No asset bundle or sprite found for: {0}", config.SceneId);
                                                return null;
                                            })
                                     .ContinueWith(sprite => WaitForActiveSceneRoot(sprite))
                                     .OnComplete(sprite => SetThumbnail(sprite));
        }

        private IEnumerator<Sprite> WaitForActiveSceneRoot(Sprite sprite)
        {
            // Waits until Display activates the root, so the animator is active before the
            // parameter is set.
            while (!SceneRoot.gameObject.activeSelf)
            {
                yield return null;
            }

            yield return sprite;
        }

        private void SetThumbnail(Sprite sprite)
        {
            SceneRoot.SceneThumbnail.sprite = sprite;
            // Always true here, because the download only starts when previous clues were found.
            SceneRoot.Animator.SetBool(ThumbnailLoadedParameter, previousCluesFound);
        }

        protected override void AddListeners()
        {
            SceneRoot.CancelButton.onClick.AddListener(OnCloseAction);
            // Tapping the blocking background closes the popup just as Cancel does.
            SceneRoot.BlockingBackground.onClick.AddListener(eventData => OnCloseAction());
            SceneRoot.InvestigateButton.onClick.AddListener(OnInvestigateButton);

            base.AddListeners();
        }

        private void OnInvestigateButton()
        {
            // The scene browser opens only after the hide finishes, through the onHidden callback.
            Hide(false, OpenSceneBrowserFromIsland).StartAndCatch();
        }

        private void OpenSceneBrowserFromIsland()
        {
            InjectionFactory.Create<OpenSceneBrowserFromIslandCommand>(SceneRoot.InvestigateButton.GetComponent<RectTransform>(),
                                                                       config.ChapterNumber)
                            .Execute();
        }

        private IEnumerator Display()
        {
            yield return new WaitForSeconds(TweenDelay);

            InjectionFactory.Create<DeselectionCommand>().Execute();

            // The panel flies in from the flower HUD level position. The cast fails if that HUD
            // controller is of another type.
            var startPosition = ((FlowersHudViewController)HudViewControllerService.GetController(ResourceType.Flower)).LevelWorldPosition();

            SceneRoot.PopupPanel.localScale = Vector3.one * StartScale;
            SceneRoot.BackgroundCanvasGroup.alpha = 0f;
            SceneRoot.RootCanvasGroup.alpha = 1f;

            // Activating the root releases the WaitForActiveSceneRoot loop in a pending thumbnail
            // load.
            SceneRoot.gameObject.SetActive(true);

            // Indices come from animation events: 0 brings in the character, 1 enables input.
            // Before event 1, buttons have no listeners.
            SceneRoot.AnimationEventDispatcher.OnIndexedAction += index =>
                                                                  {
                                                                      switch (index)
                                                                      {
                                                                          case 0:
                                                                              uiCharacterController.TransitionIn(100f, TweenTime);
                                                                              break;
                                                                          case 1:
                                                                              AddListeners();
                                                                              break;
                                                                      }
                                                                  };

            showPopupSequence = DOTween.Sequence();
            // From() makes the tweens start at the HUD position and end at the panel's current
            // position.
            showPopupSequence.Append(SceneRoot.PopupPanel.DOMoveX(startPosition.x, TweenTime).From().SetEase(Ease.InQuad))
                             .Join(SceneRoot.PopupPanel.DOMoveY(startPosition.y, TweenTime).From())
                             .Join(SceneRoot.BackgroundCanvasGroup.DOFade(1, TweenTime))
                             .Join(SceneRoot.PopupPanel.DOScale(1, TweenTime)).OnComplete(() =>
                                                                                          {
                                                                                              // Set before the trigger so the animator picks the
                                                                                              // right state when the popup appears.
                                                                                              SceneRoot.Animator.SetBool(HasAllPreviousCluesParameter, previousCluesFound);
                                                                                              
                                                                                              SceneRoot.Animator.SetTrigger(ShowPopupTrigger);
                                                                                          });
        }

        public void ShowInvestigateGlow()
        {
            SpriteEffectFactory.AddButtonHighlight(SceneRoot.InvestigateButton.gameObject);
        }

        public void HideInvestigateGlow()
        {
            SpriteEffectFactory.RemoveButtonHighlight(SceneRoot.InvestigateButton.gameObject);
        }

        public void Close()
        {
            OnCloseAction();
        }

        protected override void OnCloseAction()
        {
            // Close requests are ignored while the entrance tween is still playing.
            if (showPopupSequence != null && showPopupSequence.IsPlaying())
            {
                return;
            }

            InjectionFactory.Create<ShowIslandSideUICommand>().Execute();

            Hide(false).ContinueWith(() =>
                                     {
                                         UpdatePlayButtonNotification();
                                     })
                       .ContinueWith(() =>
                                     {
                                         FeatureTriggerController.Trigger(TriggerOrigin.SceneUnlockPopupClosed);
                                     })
                       .StartAndCatch();
        }

        protected override IEnumerator Hide(bool resetPivot, System.Action onHidden = null)
        {
            ShowIsland();
            uiCharacterController.TransitionOut(100f, 0.2f);

            // Dispose runs once the popup is hidden, after the character's exit transition,
            // dropping the character, animation-event handlers and any pending download.
            return base.Hide(resetPivot, () =>
                                         {
                                             Dispose();
                                             onHidden?.Invoke();
                                         });
        }

        private void ShowIsland()
        {
            IslandTooltipsController.Display();
            BlurController.Unblur();
        }

        private void UpdatePlayButtonNotification()
        {
            IslandUIController.UpdatePlayButtonNotifications();
        }
    }
}
