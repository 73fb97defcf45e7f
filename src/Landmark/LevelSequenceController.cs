/*
 * Draws the level step of the landmark progress: the number and text show state.Level + 1, so a
 * stored level of 0 reads as 1. The icon for that same level shows only when the downloader
 * returns one.
 */
namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// The level step: the level the landmark reaches and its icon once loaded.
    /// </summary>
    public class LevelSequenceController : SequenceController
    {
        [Inject] public LandmarkIconDownloader LandmarkIconDownloader { private get; set; }

        private LevelSequenceView view
        {
            get { return View as LevelSequenceView; }
        }

        protected override void UpdateStep()
        {
            view.LevelText.text = (state.Level + 1).ToString();
            view.Text.text = LocalisationService.GetText("popup.landmark.level", "level", state.Level + 1);

            var icon = LandmarkIconDownloader.GetIcon(state.IsoItemId, state.Level + 1);
            // A null icon hides the image.
            view.LevelIcon.gameObject.SetActive(icon != null);
            view.LevelIcon.sprite = icon;
        }
    }
}
