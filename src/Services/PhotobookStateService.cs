/*
 * Runs photobook card collection on a PhotobookState passed to Init, which has to come first for
 * every member except GetCollectionCompletedPhotos. Cards are collected for one photo at a time.
 * When the count reaches that photo's requirement, the photo id moves to Puzzles, and
 * CompletePuzzle later moves it to CompletedPhotos. When no photo is in progress, the next one is
 * picked from the configured lists by the latest unlocked chapter.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Services
{
    public class PhotobookStateService
    {
        private readonly NLog.Log Log = NLog.Log.Logger<PhotobookStateService>();

        /// <summary>
        /// Config for CurrentPhotoId. Init looks it up, InitCardCollection and
        /// CompleteCardCollection keep it in step, and it is null while no collection runs.
        /// </summary>
        public PhotoConfig CurrentPhoto { get; private set; }

        public int CollectedCards
        {
            get { return photobookState.CollectedCards; }
        }

        public int UnfinishedPuzzles
        {
            get { return photobookState.Puzzles.Count; }
        }

        public int CompletedPhotos
        {
            get { return photobookState.CompletedPhotos.Count; }
        }

        [Inject]
        public InjectionFactory InjectionFactory { get; set; }

        [Inject]
        public PhotobookConfigService PhotobookConfigService { private get; set; }

        [Inject]
        public SceneStateService SceneStateService { private get; set; }

        [Inject]
        public ConstantsService ConstantsService { private get; set; }

        private PhotobookState photobookState;

        public void Init(PhotobookState state)
        {
            photobookState = state;
            CurrentPhoto = PhotobookConfigService.GetConfig(photobookState.CurrentPhotoId);
        }

        public bool IsPhotobookAccessable()
        {
            return photobookState.CompletedPhotos.Any() || photobookState.Puzzles.Any() || photobookState.CollectedCards > 0;
        }

        public PhotoConfig PickPhotoConfig()
        {
            if(CurrentPhoto != null)
            {
                return CurrentPhoto;
            }

            return GetNextPhotoConfig();
        }

        public void IncreaseCards(PhotoConfig photoConfig)
        {
            // A card that arrives with no collection in progress starts one for the given photo,
            // with the count reset to zero.
            if(CurrentPhoto == null)
            {
                InitCardCollection(photoConfig);
            }

            photobookState.CollectedCards += 1;
            // Reaching the requirement closes the collection and zeroes the count. With
            // CardsRequired 3, the third card leaves the count at 0 and the photo id in Puzzles.
            if(photobookState.CollectedCards >= CurrentPhoto.CardsRequired)
            {
                CompleteCardCollection();
            }

            // This check runs after any completion. Since completion resets the count to zero, a
            // count of 1 here means a collection has just started and CurrentPhoto is still set.
            if(photobookState.CollectedCards == 1) {
                InjectionFactory.Create<PhotobookTrackingCommand>(TrackingId.Photobook, TrackingValues.Photobook.Unlock, CurrentPhoto.PhotoId).Execute();
            }
        }

        public bool IsCardCollectionCompleted(string photoId)
        {
            return IsPuzzleCompleted(photoId) || photobookState.Puzzles.Contains(photoId);
        }

        public bool IsPuzzleCompleted(string photoId)
        {
            return photobookState.CompletedPhotos.Contains(photoId);
        }

        public int GetMaximumDroppingCards()
        {
            // No cards drop while total stars are below the photobook threshold from the tutorial
            // constants.
            if(SceneStateService.TotalStars < ConstantsService.TutorialConstantConfig.PhotobookStarThreshold)
            {
                return 0;
            }

            // Gives the cards still missing for the photo in progress, so 5 required and 2
            // collected gives 3. Otherwise it gives the full requirement of the photo that would
            // be picked next, or 0 when none is left.
            if(CurrentPhoto != null)
            {
                return CurrentPhoto.CardsRequired - CollectedCards;
            }

            var photoConfig = GetNextPhotoConfig();
            if(photoConfig != null)
            {
                return photoConfig.CardsRequired;
            }

            return 0;
        }

        public void CompletePuzzle(string photoID)
        {
            // Only an open puzzle can be completed, which moves its id from Puzzles to
            // CompletedPhotos; an unknown id is only logged.
            if(photobookState.Puzzles.Contains(photoID))
            {
                photobookState.Puzzles.Remove(photoID);
                photobookState.CompletedPhotos.Add(photoID);
            }
            else
            {
                Log.Error("gamestate doesn't contain puzzle with id '{0}'", photoID);
            }
        }

        public List<string> GetCollectionCompletedPhotos()
        {
            // Returns a new list of the photo ids whose puzzles are open; the list is empty before
            // Init.
            var photoIDs = new List<string>();
            if(photobookState != null)
            {
                photoIDs.AddRange(photobookState.Puzzles);
            }

            return photoIDs;
        }

        private void InitCardCollection(PhotoConfig photoConfig)
        {
            if(photoConfig != null)
            {
                photobookState.CurrentPhotoId = photoConfig.PhotoId;
                CurrentPhoto = photoConfig;
                photobookState.CollectedCards = 0;
            }
        }

        private void CompleteCardCollection()
        {
            photobookState.Puzzles.Add(photobookState.CurrentPhotoId);

            photobookState.CurrentPhotoId = null;
            CurrentPhoto = null;
            photobookState.CollectedCards = 0;
        }

        private PhotoConfig GetNextPhotoConfig()
        {
            var latestUnlockedChapter = SceneStateService.GetLatestChapterNumber();
            // FirstPhotos is searched before OtherPhotos. In each list, the first photo whose
            // chapter is not past the latest unlocked one and whose cards are not yet collected is
            // chosen.
            PhotoConfig config = PhotobookConfigService.FirstPhotos.FirstOrDefault(configs => configs.ChapterNumber <= latestUnlockedChapter && !IsCardCollectionCompleted(configs.PhotoId));
            config = config ?? PhotobookConfigService.OtherPhotos.FirstOrDefault(configs => configs.ChapterNumber <= latestUnlockedChapter && !IsCardCollectionCompleted(configs.PhotoId)); 

            return config;
        }
    }
}
