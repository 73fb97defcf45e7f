namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// One step for each photobook puzzle the player completed.
    /// </summary>
    public class PhotoAchievement : IncrementalAchievement
    {
        [Inject]
        public PhotobookStateService PhotobookStateService { private get; set; }

        public override string Id
        {
            get { return "achievement_photobook_photos"; }
        }

        public override int GetSteps()
        {
            return PhotobookStateService.CompletedPhotos;
        }
    }
}
