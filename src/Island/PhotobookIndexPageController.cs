/*
 * Shows the photobook index as pages of character panels, with one panel per character and as many
 * characters per page as there are panel views. Entries of the character dictionary are assigned
 * to pages in its enumeration order. The previous and next buttons change pageIndex, then refill
 * the panels once the page flip animation finishes. Photo clicks from any panel are forwarded
 * through OnPhotoClicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    public class PhotobookIndexPageController : IDisposable
    {
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public PhotobookStateService PhotobookStateService { private get; set; }
        [Inject] public AudioService AudioService { private get; set; }

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check. Init and Dispose
        /// reset it, which drops every earlier subscriber.
        /// </summary>
        public event Action<string> OnPhotoClicked = (a) => {};
        private Button leftFlip;
        private Button rightFlip;
        private Dictionary<string, List<PhotoConfig>> availableCharacterPhotos;
        private PageFlipController pageFlipController;
        

        private CharacterPanelViewController[] panelController;

        private int pageIndex;
        
        public void Init(CharacterPanelView[] panelViews, Button previousButton, Button nextButton, Dictionary<string, List<PhotoConfig>> availableCharacterPhotos, 
                         PhotobookContentDownloader thumbnailDownloader, PageFlipController PageFlipController)
        {
            leftFlip = previousButton;
            rightFlip = nextButton;
            pageFlipController = PageFlipController;
            this.availableCharacterPhotos = availableCharacterPhotos;
            OnPhotoClicked = (_) => {};
            
            AddNavigationListeners();
            AddPanelControllers(panelViews, thumbnailDownloader);
            UpdatePage();
        }

        private void AddNavigationListeners()
        {
            leftFlip.onClick.AddListener(GotoPreviousPage);
            rightFlip.onClick.AddListener(GotoNextPage);
        }

        /// <summary>
        /// The index and buttons change at once, but the panels keep their old contents until the
        /// page flip animation completes and UpdatePage runs.
        /// </summary>
        private void GotoPreviousPage()
        {
            if (CanGoPrevious())
            {
                pageIndex--;
                UpdateNavigationButtons();
                AudioService.PlaySFX(AudioId.photobook_turn_page_left);
                pageFlipController.PlayPageAnimation(PageFlipController.FlipDirection.IndexToIndexBackwards)
                                  .ContinueWith(() => UpdatePage())
                                  .StartAndCatch();
            }
        }

        private void GotoNextPage()
        {
            if (CanGoNext())
            {
                pageIndex++;
                UpdateNavigationButtons();
                AudioService.PlaySFX(AudioId.photobook_turn_page_right);
                pageFlipController.PlayPageAnimation(PageFlipController.FlipDirection.IndexToIndexForward)
                                  .ContinueWith(() => UpdatePage())
                                  .StartAndCatch();
            }
        }

        private void AddPanelControllers(CharacterPanelView[] panelViews, PhotobookContentDownloader thumbnailDownloader)
        {
            panelController = new CharacterPanelViewController[panelViews.Length];
            for (int i = 0; i < panelViews.Length; i++)
            {
                CharacterPanelViewController characterController = InjectionFactory.Create<CharacterPanelViewController>(panelViews[i], thumbnailDownloader);
                panelController[i] = characterController;
                panelController[i].OnPhotoClicked += (photoId)=>
                                                     {
                                                         OnPhotoClicked(photoId);
                                                     };
            }
        }

        /// <summary>
        /// Fills the panels for the current page and clears the panels left over. With 4 panels, 10
        /// characters and pageIndex 2, the range is 8 to 12. Entries 8 and 9 fill panels 0 and 1,
        /// and the second loop runs for 10 and 11, passing null to panels 2 and 3.
        /// </summary>
        public void UpdatePage()
        {
            int index = 0;
            int indexFrom = panelController.Length * pageIndex;
            int indexTo = panelController.Length * (pageIndex + 1);
        
            foreach (var characterPhotoKeyValuePair in availableCharacterPhotos)
            {
                if (indexFrom <= index && index < indexTo )
                {
                    var currentIndexRelativeToPage = index - indexFrom;
                    panelController[currentIndexRelativeToPage].UpdateCharacterPanel(characterPhotoKeyValuePair.Key, characterPhotoKeyValuePair.Value);
                }
                
                index++;
            }
        
            for (int i = index; i < indexTo; i++)
            {
                var currentIndexRelativeToPage = i - indexFrom;
                panelController[currentIndexRelativeToPage].UpdateCharacterPanel(null, null);
            }
        
            UpdateNavigationButtons();
        }

        private void UpdateNavigationButtons()
        {
            // The previous button is hidden on the first page. The next button stays visible but
            // cannot be pressed on the last page.
            leftFlip.gameObject.SetActive(pageIndex != 0);
            leftFlip.interactable = CanGoPrevious();
            rightFlip.interactable = CanGoNext();
        }
        
        /// <summary>
        /// The last page index is the ceiling of characters divided by panels, minus one. For
        /// example, 10 characters on 4 panels gives ceil(2.5) - 1 = 2. An empty dictionary gives
        /// -1, so next is never possible.
        /// </summary>
        private bool CanGoNext() => pageIndex < Mathf.CeilToInt((float)availableCharacterPhotos.Count / panelController.Length) - 1;
        private bool CanGoPrevious() => pageIndex > 0;

        /// <summary>
        /// Disposes every panel controller, then clears the forwarded click subscribers and the
        /// flip button listeners.
        /// </summary>
        public void Dispose()
        {
            panelController.ForEach((characterController)=>characterController.SafeDispose());
            RemoveNavigationListeners();
        }

        private void RemoveNavigationListeners()
        {
            OnPhotoClicked = (a) => {};
            leftFlip.onClick.RemoveAllListeners();
            rightFlip.onClick.RemoveAllListeners();
        }
    }
}
