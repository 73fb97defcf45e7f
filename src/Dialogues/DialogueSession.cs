using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Dialogues
{
    /// <summary>
    /// The lines of one dialogue in the order they are shown, and the line shown now. With a
    /// starting funnel step, the line at index i counts as that step plus i.
    /// </summary>
    public class DialogueSession
    {
        private List<DialogueLineConfig> lines = new List<DialogueLineConfig>();
        private int currentIndex = -1;
        private FunnelTrackingStep? startingFunnelStep;

        /// <summary>
        /// Valid once MoveNext has returned true.
        /// </summary>
        public DialogueLineConfig CurrentLine { get { return lines[currentIndex]; } }

        /// <summary>
        /// Starts the session before its first line and clears any starting funnel step, so
        /// SetStartingFunnelStep must come after it.
        /// </summary>
        public void Setup(List<DialogueLineConfig> lines)
        {
            this.lines = lines;
            currentIndex = -1;
            startingFunnelStep = null;
        }

        public void SetStartingFunnelStep(FunnelTrackingStep step)
        {
            startingFunnelStep = step;
        }

        /// <summary>
        /// Advances to the next line; false once every line has been shown.
        /// </summary>
        public bool MoveNext()
        {
            if (currentIndex < lines.Count)
            {
                currentIndex++;
            }
            return currentIndex < lines.Count;
        }

        public bool TryGetCurrentFunnelStep(out FunnelTrackingStep step)
        {
            step = startingFunnelStep.HasValue ? startingFunnelStep.Value.GetStepByIndex(currentIndex) : default(FunnelTrackingStep);
            return startingFunnelStep.HasValue;
        }
    }
}
