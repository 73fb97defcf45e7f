namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// A dot step, labelled with the work of that dot.
    /// </summary>
    public class DotSequenceController : SequenceController
    {
        private DotSequenceView view
        {
            get { return View as DotSequenceView; }
        }

        protected override void UpdateStep()
        {
            view.DotEmpty.gameObject.SetActive(!state.IsComplete);
            view.DotFilled.gameObject.SetActive(state.IsComplete);
            view.Text.text = LocalisationService.GetText(string.Format(LandmarkConstants.DotText, state.IsoItemId, state.Index + 1));
        }
    }
}
