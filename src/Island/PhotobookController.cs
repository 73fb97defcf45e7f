/*
 * Runs the full-screen photobook popup. Init first builds the sub-controllers in a fixed order:
 * the content downloader, the detail page, the page flip and the index page. It then runs an async
 * chain: base init, hide the HUD, display the popup from the origin rect, and then open either the
 * tutorial photo or the last completed photo before hiding the island. The index and detail pages
 * switch through animator triggers that fire after page flip animations. Closing disposes all
 * sub-controllers and shows the island again. It then either restores the side UI and HUD or opens
 * the star box popup.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Tutorial;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    public class PhotobookController : FullScreenPopupSceneController<PhotobookController, PhotobookRoot>
    {
        /// <summary>
        /// Photo opened on the detail page while the photobook tutorial is running.
        /// </summary>
        public const string TutorialCharacterPhotoId = "virginia_1";

        private readonly int DetailPageTrigger = Animator.StringToHash("detail");
        private readonly int IndexPageTrigger = Animator.StringToHash("index");

        private PhotobookContentDownloader contentDownloader;
        private PhotobookIndexPageController indexPageController;
        private PhotobookDetailPageController detailPageController;
        private PageFlipController pageFlipController;

        [Inject] public HudController HudController { private get; set; }
        [Inject] public IslandUIController IslandUIController { private get; set; }
        [Inject] public PhotobookConfigService PhotobookConfigService { private get; set; }
        [Inject] public PhotobookStateService PhotobookStateService { private get; set; }
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public TutorialStateService TutorialStateService { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }

        public IEnumerator Init(RectTransform origin)
        {
            IslandUIController.HideSideUI();
            // The synchronous setup must finish before the async chain, because the final step
            // uses detailPageController and pageFlipController.
            InitSync();
            return InitAsync(origin);
        }

        private void InitSync()
        {
            // Must run before CreatePageController, which hands AvailablePhotoConfigs to the index
            // page.
            PhotobookConfigService.UpdateAvailablePhotoConfigs(SceneStateService.GetLatestChapterNumber());

            pageFlipController = new PageFlipController(SceneRoot.pageFlipView);

            contentDownloader = InjectionFactory.Create<PhotobookContentDownloader>();

            detailPageController = InjectionFactory.Create<PhotobookDetailPageController>();
            // The detail page calls back HideDetailPage to return to the index, and
            // CloseAndOpenStarboxPopup to leave the photobook for the star box.
            detailPageController.Init(SceneRoot.DetailPage, contentDownloader, pageFlipController, HideDetailPage, CloseAndOpenStarboxPopup);

            InjectionFactory.Create<PhotobookTrackingCommand>(TrackingId.Photobook,
                TrackingValues.Photobook.Open).Execute();

            contentDownloader.LoadThumbnails(null);
            InitTexts();
            CreatePageController();
            AddListeners();
        }

        protected override void AddListeners()
        {
            // The close button always closes the whole popup, whatever page is showing.
            // OnCloseAction instead steps back one view.
            SceneRoot.CloseButton.onClick.AddListener(CloseAndShowIslandUI);
            base.AddListeners();
        }

        private IEnumerator InitAsync(RectTransform origin)
        {
            // The nested calls read from the inside out: base.Init, then HudController.Hide, then
            // Display(origin), and finally the page selection step.
            return Coroutines.Coroutines.ContinueWith(Coroutines.Coroutines.ContinueWith(Coroutines.Coroutines.ContinueWith(base.Init(),
                () => Coroutines.Coroutines.Yield(HudController.Hide())),
                () => Display(origin)),
                () =>
                {
                    if (IsPhotobookTutorialActive())
                        ShowPhotobookTutorial();
                    else
                        ShowLatestPuzzleToBeSolved();

                    // The island is hidden only after the popup has been fully displayed over it.
                    SetIslandVisible(false);
                }
            );
        }

        private void InitTexts() {
            SceneRoot.Headline.text = LocalisationService.GetText("popup.photobook.headline");
        }

        private bool IsPhotobookTutorialActive()
        {
            return !TutorialStateService.HasSeenPhotobookTutorial();
        }

        private void ShowPhotobookTutorial()
        {
            ShowDetailPage(TutorialCharacterPhotoId);

            // The tutorial scene loads additively over the photobook. The tutorial is marked as
            // seen and saved only when the loaded sequence completes.
            SceneLoader.Load<FunnelPhotobookController>(typeof(PhotobookTutorialRoot), LoadSceneMode.Additive)
                .OnComplete(() => GameStateService.Save(TutorialStateService.SetHasSeenPhotobookTutorial))
                .StartAndCatch();
        }

        private void ShowLatestPuzzleToBeSolved()
        {
            var photoIds = PhotobookStateService.GetCollectionCompletedPhotos();
            // With no completed photos, the popup stays on the index page.
            if (!photoIds.IsNullOrEmpty())
            {
                // The last entry of the completed list is treated as the latest solved puzzle.
                var lastSolvedPhotoId = photoIds.Last();
                ShowDetailPage(lastSolvedPhotoId);
            }
        }

        private void CreatePageController()
        {
            indexPageController = InjectionFactory.Create<PhotobookIndexPageController>();
            indexPageController.Init(
                SceneRoot.CharacterPanelView
                , SceneRoot.PageFlipLeft
                , SceneRoot.PageFlipRight
                , PhotobookConfigService.AvailablePhotoConfigs
                , contentDownloader
                , pageFlipController);
            indexPageController.OnPhotoClicked += OnPhotoSelected;
        }

        private void SetIslandVisible(bool value)
        {
            InjectionFactory.Create<SetIslandVisibleCommand>(value).Execute();
        }

        protected override void OnCloseAction()
        {
            // Steps back one level depending on the current view. Only the IndexPage state closes
            // the popup, and any other state does nothing.
            switch (detailPageController.CurrentViewState)
            {
                case PhotobookDetailPageController.ViewState.DetailPage:
                    detailPageController.CloseDetailPage();
                    break;
                case PhotobookDetailPageController.ViewState.Puzzle:
                    detailPageController.ClosePuzzle();
                    break;
                case PhotobookDetailPageController.ViewState.IndexPage:
                    CloseAndShowIslandUI();
                    break;
                default:
                    break;
            }
        }

        private void CloseAndShowIslandUI()
        {
            Close().ContinueWith(() =>
            {
                IslandUIController.ShowSideUI();
                return Coroutines.Coroutines.Yield(HudController.Display());
            }).StartAndCatch();
        }

        private void CloseAndOpenStarboxPopup()
        {            
            Close().ContinueWith(() => InjectionFactory.Create<OpenStarBoxPopupCommand>().Execute()).StartAndCatch();
        }

        private IEnumerator Close()
        {
            // Sub-controllers are disposed and the island is made visible before the hide
            // animation starts, so the island is already there as the popup fades out.
            IslandUIController.UpdatePhotobookButton();
            DisposeSubControllers();
            SetIslandVisible(true);
            return Hide();
        }

        private void OnPhotoSelected(string photoId)
        {
            // A tenth-second wait comes before the detail page opens in response to a click.
            Coroutines.Coroutines.Empty().ContinueWith(() => AwaitConstants.WaitTenthSecond)
                .ContinueWith(() => ShowDetailPage(photoId)).StartAndCatch();
        }

        private void ShowDetailPage(string photoId)
        {
            detailPageController.OpenDetailPage(photoId);
            // The detail animator trigger fires only after the index-to-detail page flip has
            // finished.
            pageFlipController.PlayPageAnimation(PageFlipController.FlipDirection.IndexToDetail)
                .ContinueWith(() => SceneRoot.PopupAnimator.SetTrigger(DetailPageTrigger))
                .StartAndCatch();
        }

        private void HideDetailPage()
        {
            SceneRoot.PopupAnimator.SetTrigger(IndexPageTrigger);
            // The index page is refreshed on return, so changes made on the detail page show up.
            indexPageController.UpdatePage();
        }

        public override void Dispose()
        {
            // This can run after Close has already disposed the same sub-controllers.
            DisposeSubControllers();
            base.Dispose();
        }

        private void DisposeSubControllers()
        {
            contentDownloader.SafeDispose();
            indexPageController.SafeDispose();
            detailPageController.SafeDispose();
            pageFlipController.SafeDispose();
        }
    }
}
