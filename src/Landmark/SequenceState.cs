namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// One step of a landmark level: a dot, or the level itself as the last step. Each step has
    /// BarCount bars, BarProgress of them done.
    /// </summary>
    public class SequenceState
    {
        public string IsoItemId;
        public int Index;
        public int Level;
        public bool IsLevel;
        public int BarCount;
        public int BarProgress;
        public SequenceHighlightType Highlight;

        public bool IsComplete
        {
            get { return BarProgress >= BarCount; }
        }
    }
}
