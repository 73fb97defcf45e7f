using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Fills one character's panel of the photobook: a slot per photo, showing the thumbnail of a
    /// solved photo, the "ready" mark of a photo whose cards are complete, the card count of the
    /// photo being collected, or a lock. Tapping an unlocked slot reports its photo.
    /// </summary>
    public class CharacterPanelViewController : IDisposable
    {
        private const float GlowDuration = 0.3f;

        [Inject] public PhotobookStateService PhotobookStateService { private get; set; }
        [Inject] public LocalisationService LocalisationService { private get; set; }

        public event Action<string> OnPhotoClicked = photoId => { };

        private readonly CharacterPanelView view;
        private readonly PhotobookContentDownloader contentDownloader;

        public CharacterPanelViewController(CharacterPanelView view, PhotobookContentDownloader contentDownloader)
        {
            this.view = view;
            this.contentDownloader = contentDownloader;
        }

        /// <summary>
        /// A null character clears the panel.
        /// </summary>
        public void UpdateCharacterPanel(string characterId, List<PhotoConfig> photos)
        {
            view.gameObject.SetActive(characterId != null);
            if (characterId == null)
            {
                return;
            }

            bool isKnown = false;
            for (int i = 0; i < view.CharacterImages.Length; i++)
            {
                CharacterImageView slot = view.CharacterImages[i];
                slot.Button.onClick.RemoveAllListeners();
                slot.Glow.gameObject.SetActive(false);

                PhotoConfig photo = photos != null && i < photos.Count ? photos[i] : null;
                slot.gameObject.SetActive(photo != null);
                if (photo != null)
                {
                    isKnown |= UpdateSlot(slot, photo);
                }
            }

            view.CharacterName.text = LocalisationService.GetText("popup.photobook.character." + characterId);
            view.CharacterName.color = isKnown ? view.CharacterAvailable : view.CharacterUnknown;
        }

        public void HideCharacterName()
        {
            view.CharacterName.gameObject.SetActive(false);
        }

        /// <summary>
        /// Glows the slot of the selected photo after the delay and turns the others' glow off.
        /// </summary>
        public void Selected(int index, float delay)
        {
            for (int i = 0; i < view.CharacterImages.Length; i++)
            {
                CharacterImageView slot = view.CharacterImages[i];
                bool isSelected = i == index;
                slot.Glow.gameObject.SetActive(isSelected);
                if (isSelected)
                {
                    slot.Glow.color = view.ActiveCollection;
                    slot.Glow.DOFade(0f, 0f);
                    slot.Glow.DOFade(1f, GlowDuration).SetDelay(delay);
                }
            }
        }

        public void Dispose()
        {
            foreach (CharacterImageView slot in view.CharacterImages)
            {
                slot.Button.onClick.RemoveAllListeners();
            }

            OnPhotoClicked = photoId => { };
        }

        /// <summary>
        /// Returns whether the photo has been reached, i.e. its slot is not locked.
        /// </summary>
        private bool UpdateSlot(CharacterImageView slot, PhotoConfig photo)
        {
            bool isSolved = PhotobookStateService.IsPuzzleCompleted(photo.PhotoId);
            bool isReady = !isSolved && PhotobookStateService.IsCardCollectionCompleted(photo.PhotoId);
            bool isCollecting = PhotobookStateService.CurrentPhoto != null && PhotobookStateService.CurrentPhoto.PhotoId == photo.PhotoId;
            bool isUnlocked = isSolved || isReady || isCollecting;

            slot.ImageCharacterCards.gameObject.SetActive(isSolved);
            slot.ImageCharacterCards.sprite = isSolved ? contentDownloader.GetThumbnail(photo.PhotoId) : null;
            slot.ImageAvailable.gameObject.SetActive(isReady);
            slot.ImageLocked.gameObject.SetActive(!isUnlocked);

            slot.Amount.gameObject.SetActive(isCollecting && !isReady);
            slot.Amount.text = string.Format("{0}/{1}", PhotobookStateService.CollectedCards, photo.CardsRequired);
            slot.Amount.color = isReady ? view.CollectionComplete : view.CollectionInProgress;

            slot.Button.interactable = isUnlocked;
            if (isUnlocked)
            {
                string photoId = photo.PhotoId;
                slot.Button.onClick.AddListener(() => OnPhotoClicked(photoId));
            }

            return isUnlocked;
        }
    }
}
