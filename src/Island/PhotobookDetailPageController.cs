/*
 * Drives the photobook page that shows a single photo of a character. It picks what to show from
 * the photo's card collection and puzzle progress, loads the photo, and hands it to a puzzle
 * controller. Init must run first, because it builds the puzzle and character panel controllers
 * that every later call uses. OpenDetailPage records the character and photo, wires the buttons
 * and fills the page. Photo clicks on the character panel, puzzle events and button presses all
 * act on the selected photo id and refresh the page through UpdateDetailPage. Leaving for the
 * index page disposes the controllers and listeners.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Puzzle;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Object = UnityEngine.Object;

namespace Alsanor.Adv5.Island
{
    public class PhotobookDetailPageController : IDisposable
    {
        /// <summary>
        /// The screen this controller is showing. It starts as IndexPage, becomes DetailPage on
        /// opening or when the puzzle closes, and becomes Puzzle while the puzzle is being played
        /// or viewed full size.
        /// </summary>
        public enum ViewState
        {
            IndexPage,
            DetailPage,
            Puzzle,
        }
        
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public PhotobookStateService PhotobookStateService { private get; set; }
        [Inject] public PhotobookConfigService PhotobookConfigService { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public LocalisationService LocalisationService { private get; set; }
        [Inject] public AudioService AudioService { private get; set; }
        [Inject] public IAchievementService AchievementService { private get; set; }
        
        private PhotobookDetailPageView view;
        private CharacterPanelViewController characterController;
        private PuzzleController puzzleController;
        private PhotobookContentDownloader contentDownloader;
        private Future<object> loadingFuture;
        private Action closeAction;
        private Action showStarboxAction;
        private PageFlipController pageFlip;
        
        /// <summary>
        /// Both ids start empty and are reset to empty by Dispose. Because of that, reopening the
        /// page on the photo shown last still passes the inequality check in UpdateSelectedPhoto
        /// and redraws the page.
        /// </summary>
        private string selectedCharacterId = string.Empty;
        private string selectedPhotoId = string.Empty;
        public ViewState CurrentViewState { get; private set; }
        
        /// <summary>
        /// Must be called once before OpenDetailPage, since it creates the puzzle and character
        /// panel controllers that the other methods use. The callbacks are stored and invoked later
        /// by the index and starbox buttons.
        /// </summary>
        public void Init(PhotobookDetailPageView detailPageView, PhotobookContentDownloader contentDownloader, PageFlipController PageFlip, Action CloseAction, Action ShowStarboxAction)
        {
            view = detailPageView;
            closeAction = CloseAction;
            showStarboxAction = ShowStarboxAction;
            this.contentDownloader = contentDownloader;
            pageFlip = PageFlip;
            puzzleController = InjectionFactory.Create<PuzzleController>(view.PuzzleView);
            // The reward view canvas draws 10 orders above the detail page canvas, so the reward
            // appears over the page.
            view.PuzzleView.RewardViewCanvas.sortingOrder = view.Canvas.sortingOrder + 10;
            
            characterController = InjectionFactory.Create<CharacterPanelViewController>(view.CharacterPanelView, contentDownloader);
            characterController.HideCharacterName();
            characterController.OnPhotoClicked += ShowPhoto;
            // ButtonContainer must carry its own Canvas. Its order is placed one below the detail
            // canvas order plus the puzzle's sorting offset, which keeps the buttons just under
            // anything drawn at that offset.
            view.ButtonContainer.GetComponent<Canvas>().sortingOrder = view.Canvas.sortingOrder + PuzzleController.PuzzleSortingOrderOffset - 1;
            CurrentViewState = ViewState.IndexPage;
        }

        public void Dispose()
        {
            selectedCharacterId = string.Empty;
            selectedPhotoId = string.Empty;
            characterController.SafeDispose();
            puzzleController.SafeDispose();
            loadingFuture.SafeDispose();
            RemoveListeners();
        }
        
        /// <summary>
        /// Resolves the character that owns the photo and fills the character panel with that
        /// character's available photos before selecting the photo. The 0.5 second delay hands the
        /// selection animation to the panel after the page turn sound starts.
        /// </summary>
        public void OpenDetailPage(string photoId)
        {
            selectedCharacterId = PhotobookConfigService.GetCharacterIdFromPhoto(photoId);
            characterController.UpdateCharacterPanel(selectedCharacterId, PhotobookConfigService.AvailablePhotoConfigs[selectedCharacterId]);
            AudioService.PlaySFX(AudioId.photobook_turn_page_right);
            AddListeners();
            UpdateSelectedPhoto(photoId);
            AnimateSelectedPhoto(0.5f);
            CurrentViewState = ViewState.DetailPage;
        }
        
        public void CloseDetailPage()
        {
            OnNavigateToIndexPageButton();
        }

        public void ClosePuzzle()
        {
            OnClosePuzzleButton();
        }

        /// <summary>
        /// Called on every OpenDetailPage, while RemoveListeners is only reached through Dispose.
        /// The two calls are therefore meant to alternate, one open to one close.
        /// </summary>
        private void AddListeners()
        {
            view.StartPuzzleButton.onClick.AddListener(OnStartPuzzleButton);
            view.OpenStarboxButton.onClick.AddListener(OnOpenStarboxButton);
            view.IndexPageButton.onClick.AddListener(OnNavigateToIndexPageButton);
            view.PuzzleView.ClaimRewardButton.onClick.AddListener(OnClaimRewardButton);
        }

        private void RemoveListeners()
        {
            view.StartPuzzleButton.onClick.RemoveAllListeners();
            view.OpenStarboxButton.onClick.RemoveAllListeners();
            view.IndexPageButton.onClick.RemoveAllListeners();
            view.PuzzleView.ClaimRewardButton.onClick.RemoveAllListeners();
            view.PuzzleView.PuzzleCompleteListener.RemoveAllListeners();
        }

        /// <summary>
        /// Handler for photo clicks from the character panel. Clicking the photo that is already
        /// selected still plays the selection animation, but UpdateSelectedPhoto does not rebuild
        /// the page.
        /// </summary>
        private void ShowPhoto(string photoID)
        {
            UpdateSelectedPhoto(photoID);
            AnimateSelectedPhoto();
        }

        private void UpdateSelectedPhoto(string photoID)
        {
            if (photoID != selectedPhotoId)
            {
                selectedPhotoId = photoID;
                UpdateDetailPage();
            }
        }
        
        /// <summary>
        /// Chooses between three layouts. An incomplete collection always gives the work in
        /// progress state, whatever the puzzle flag says. A complete collection with an unsolved
        /// puzzle gives the loading and preview state. Both complete gives the solved view with the
        /// photo's title and story.
        /// </summary>
        private void UpdateDetailPage()
        {
            bool completedCollection = PhotobookStateService.IsCardCollectionCompleted(selectedPhotoId);
            bool completedPuzzle = PhotobookStateService.IsPuzzleCompleted(selectedPhotoId);
            
            // The previous photo's puzzle and its pending photo load are disposed first, because
            // the chosen state may start a fresh load into these same fields.
            puzzleController.SafeDispose();
            loadingFuture.SafeDispose();
            InitTexts();

            if (completedCollection && !completedPuzzle)
            {
                SetStateCollectionComplete();
                UpdatePhotoProgress();
            }
            else if (completedCollection && completedPuzzle)
            {
                SetStatePuzzleSolved();
            }
            else
            {
                SetStateWorkInProgress();
                UpdatePhotoProgress();
            }
        }

        /// <summary>
        /// Finds the selected photo's position in the character's photo list and passes that index
        /// to the panel. If the id is not in the list, nothing is selected.
        /// </summary>
        private void AnimateSelectedPhoto(float delay = 0f)
        {
            var photosOfCharacter = PhotobookConfigService.AvailablePhotoConfigs[selectedCharacterId];
            for (int i = 0; i < photosOfCharacter.Count; i++)
            {
                if (photosOfCharacter[i].PhotoId == selectedPhotoId)
                {
                    characterController.Selected(i, delay);
                }
            }
        }

        /// <summary>
        /// Layout for a photo whose cards are still being collected. The starbox button replaces
        /// the start button, the reward icon is fully desaturated without rays, and the title,
        /// story and loading bar are hidden.
        /// </summary>
        private void SetStateWorkInProgress()
        {
            view.ButtonContainer.alpha = 1f;
            view.StarboxImage.gameObject.SetActive(true);
            view.OpenStarboxButton.gameObject.SetActive(true);
            view.StartPuzzleButton.gameObject.SetActive(false);
            view.RightBackgroundContainer.SetActive(true);
            view.PhotobookRequirementsView.gameObject.SetActive(true);
            view.RewardContainer.SetActive(true);
            view.RewardsIcon.desaturation = 1f;
            view.RewardRays.gameObject.SetActive(false);
            view.PhotoName.gameObject.SetActive(false);
            view.CharacterStory.gameObject.SetActive(false);
            view.LoadingProgress.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// The config is read here, before the download starts, so the continuation can pass its
        /// puzzle piece count to the puzzle controller.
        /// </summary>
        private void SetStateCollectionComplete()
        {
            PhotoConfig photoConfig = PhotobookConfigService.GetConfig(selectedPhotoId);
            view.StartPuzzleButton.gameObject.SetActive(false);
            view.LoadingProgress.transform.parent.gameObject.SetActive(true);
            view.LoadingProgress.fillAmount = 0f;
            
            // The buttons stay invisible while the photo loads and fade in over 0.4 s once the
            // puzzle is ready. The start button is only switched on after the puzzle has been set
            // up in preview mode.
            view.ButtonContainer.alpha = 0f;
            // The loading bar image goes to the downloader. When the photo sprite arrives, its
            // texture initialises the puzzle and the puzzle's completion and close events are
            // hooked up to this controller.
            loadingFuture = contentDownloader.GetCharacterPhoto(selectedPhotoId, view.LoadingProgress).ContinueWith(sprite =>
                       {
                           view.LoadingProgress.transform.parent.gameObject.SetActive(false);
                           puzzleController.Init(sprite.texture, selectedPhotoId, photoConfig.PuzzlePieces);
                           puzzleController.OnPuzzleComplete += OnPuzzleComplete;
                           puzzleController.Close += OnClosePuzzleButton;
                           puzzleController.EnterPreviewMode();
                           SpriteEffectFactory.AddButtonHighlight(view.StartPuzzleButton.gameObject);
                           view.StartPuzzleButton.gameObject.SetActive(true);
                           view.ButtonContainer.DOFade(1f, 0.4f);
                           view.PuzzleView.gameObject.SetActive(true);
                       })
                       .StartAndCatch();
            
            view.StarboxImage.gameObject.SetActive(false);
            view.OpenStarboxButton.gameObject.SetActive(false);
            view.RewardsIcon.desaturation = 0f;
            view.RewardRays.gameObject.SetActive(true);
            view.RightBackgroundContainer.SetActive(true);
            view.PhotobookRequirementsView.DescriptionText.text = LocalisationService.GetText("popup.photobook.photo_complete");
            view.PhotobookRequirementsView.gameObject.SetActive(true);
            view.RewardContainer.SetActive(true);
            view.PhotoName.gameObject.SetActive(false);
            view.CharacterStory.gameObject.SetActive(false);
        }

        /// <summary>
        /// Layout for a solved puzzle. The requirement, reward and starbox parts are hidden, and
        /// the localised title and story of the photo are shown instead. The photo is loaded into
        /// the puzzle's complete mode, where a click on the puzzle opens it full size.
        /// </summary>
        private void SetStatePuzzleSolved()
        {
            view.LoadingProgress.transform.parent.gameObject.SetActive(true);
            view.LoadingProgress.fillAmount = 0f;
            loadingFuture = contentDownloader.GetCharacterPhoto(selectedPhotoId, view.LoadingProgress).ContinueWith(sprite =>
                       {
                           view.LoadingProgress.transform.parent.gameObject.SetActive(false);
                           puzzleController.InitCompleteMode(sprite);
                           puzzleController.Close += OnClosePuzzleButton;
                           view.PuzzleView.gameObject.SetActive(true);
                           // The puzzle controller's Dispose removes this listener, so it goes
                           // when the selected photo changes or the page closes.
                           view.PuzzleView.PuzzleCompleteListener.onClick.AddListener((eventData) => { OnShowCompletePuzzleButton();});
                       })
                       .StartAndCatch();

            view.StarboxImage.gameObject.SetActive(false);
            view.OpenStarboxButton.gameObject.SetActive(false);
            view.StartPuzzleButton.gameObject.SetActive(false);
            view.RightBackgroundContainer.SetActive(false);
            view.PhotobookRequirementsView.gameObject.SetActive(false);
            view.RewardContainer.SetActive(false);
            
            view.CharacterStoryText.text = LocalisationService.GetPhotobookDescription(selectedPhotoId);
            view.PhotoName.text = LocalisationService.GetPhotobookTitle(selectedPhotoId);
            
            view.PhotoName.gameObject.SetActive(true);
            view.CharacterStory.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Resets every label to its default text. SetStateCollectionComplete later overwrites the
        /// description for completed collections. The character name is copied from whatever the
        /// character panel currently displays.
        /// </summary>
        private void InitTexts()
        {
            view.PhotobookRequirementsView.TitleText.text = LocalisationService.GetText("popup.photobook.requirements");
            view.PhotobookRequirementsView.DescriptionText.text = LocalisationService.GetText("popup.photobook.photo_incomplete");
            view.RewardsText.text = LocalisationService.GetText("popup.photobook.rewards");
            view.StartPuzzleLabel.text = LocalisationService.GetText("popup.photobook.start_button");
            view.OpenStarboxLabel.text = LocalisationService.GetText("popup.photobook.open_button");
            view.CharacterName.text = view.CharacterPanelView.CharacterName.text;
        }

        /// <summary>
        /// Runs after the reward for a solved puzzle has been claimed. The panel is rebuilt because
        /// the photo's state has changed. UpdateDetailPage is called directly, since the selected
        /// id is unchanged and UpdateSelectedPhoto would skip it; this switches the page to the
        /// solved layout.
        /// </summary>
        private void OnClaimRewardButton()
        {
            characterController.UpdateCharacterPanel(selectedCharacterId, PhotobookConfigService.AvailablePhotoConfigs[selectedCharacterId]);
            OnClosePuzzleButton();
            UpdateDetailPage();
            AnimateSelectedPhoto();
            CurrentViewState = ViewState.DetailPage;
        }
        
        /// <summary>
        /// The puzzle completion and the reward claim run inside the save callback, so both are
        /// stored together. Tracking and the achievement increment happen outside it. The available
        /// photo lists are then recomputed for the latest chapter, which OnClaimRewardButton reads
        /// afterwards.
        /// </summary>
        private void OnPuzzleComplete(string photoId)
        {
            GameStateService.Save(() =>
                                      {
                                          PhotobookStateService.CompletePuzzle(photoId);
                                          InjectionFactory.Create<ClaimPhotobookPuzzleRewardCommand>().Execute();
                                      });

            InjectionFactory.Create<PhotobookTrackingCommand>(TrackingId.Photobook, TrackingValues.Photobook.Complete, photoId).Execute();
            AchievementService.UpdateIncrementalAchievement<PhotoAchievement>();
            
            PhotobookConfigService.UpdateAvailablePhotoConfigs(SceneStateService.GetLatestChapterNumber());
        }
        
        /// <summary>
        /// Returns the puzzle to its preview position and mode. It also restores the navigation,
        /// button and close elements that were hidden when the puzzle opened.
        /// </summary>
        private void OnClosePuzzleButton()
        {
            puzzleController.AnimateToPreviewPosition();
            puzzleController.EnterPreviewMode();
            SetUnblurredUiElementsVisibility(true);
            CurrentViewState = ViewState.DetailPage;
        }

        /// <summary>
        /// Dispose runs before the close callback, so the controllers, listeners and selected ids
        /// are released before the index page takes over. The page flip animation is then started
        /// toward the index.
        /// </summary>
        private void OnNavigateToIndexPageButton()
        {
            Dispose();
            closeAction.Invoke();
            CurrentViewState = ViewState.IndexPage;
            
            AudioService.PlaySFX(AudioId.photobook_turn_page_left);
            pageFlip.PlayPageAnimation(PageFlipController.FlipDirection.DetailToIndex).StartAndCatch();
        }

        private void OnOpenStarboxButton()
        {
            showStarboxAction.Invoke();
            InjectionFactory.Create<PhotobookTrackingCommand>(TrackingId.Photobook, TrackingValues.Photobook.OpenBoxes, selectedPhotoId).Execute();
        }

        private void OnShowCompletePuzzleButton()
        {
            SetUnblurredUiElementsVisibility(false);
            puzzleController.ShowCompletePuzzle();
            CurrentViewState = ViewState.Puzzle;
        }

        private void OnStartPuzzleButton()
        {
            SetUnblurredUiElementsVisibility(false);
            puzzleController.StartPuzzle();
            InjectionFactory.Create<PhotobookTrackingCommand>(TrackingId.Photobook, TrackingValues.Photobook.Start, selectedPhotoId).Execute();
            CurrentViewState = ViewState.Puzzle;
        }

        /// <summary>
        /// The index button, button container and close button are hidden together while the puzzle
        /// fills the screen, and shown again when it closes.
        /// </summary>
        private void SetUnblurredUiElementsVisibility(bool value)
        {
            view.IndexPageButton.gameObject.SetActive(value);
            view.ButtonContainer.gameObject.SetActive(value);
            view.CloseButton.gameObject.SetActive(value);
        }
        
        /// <summary>
        /// Shows the card progress of the selected photo. A completed collection always displays
        /// the required count as collected. Otherwise the count comes from
        /// PhotobookStateService.CollectedCards. For example, 3 collected of 5 required shows "3/5"
        /// in the in-progress colour with no checkmark.
        /// </summary>
        private void UpdatePhotoProgress()
        {
            var photoConfig = PhotobookConfigService.GetConfig(selectedPhotoId);
            var isCollectionCompleted = PhotobookStateService.IsCardCollectionCompleted(selectedPhotoId);
            var cardsRequired = photoConfig.CardsRequired;
            var collectedCards = isCollectionCompleted ? cardsRequired : PhotobookStateService.CollectedCards;
            
            view.PhotobookRequirementsView.RequirementCounterText.color = 
                        isCollectionCompleted ? view.CharacterPanelView.CollectionComplete : view.CharacterPanelView.CollectionInProgress;
            view.PhotobookRequirementsView.RequirementCounterText.text = $"{collectedCards}/{cardsRequired}";
            // The checkmark needs a non-zero count that equals the requirement, so a requirement
            // of 0 with 0 collected shows no checkmark.
            view.PhotobookRequirementsView.RequirementCheckmark.gameObject.SetActive(collectedCards > 0 && collectedCards == cardsRequired);
            
            //play the animation with a delay
            Sequence sequence = DOTween.Sequence();
            // The bar is set to 0 and held for 0.01 s before it fills over 1 s to the collected
            // fraction. With 3 of 5 cards, the bar rises from 0 to 0.6 each time the page is
            // refreshed.
            sequence.AppendCallback(() => view.RequirementProgress.fillAmount = 0);
            sequence.AppendInterval(0.01f);
            sequence.Append(view.RequirementProgress.DOFillAmount((float)collectedCards/(float)cardsRequired, 1f));
            sequence.Play();
        }
    }
}
