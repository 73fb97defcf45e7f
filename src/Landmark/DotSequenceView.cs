using UnityEngine.UI;

namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// A dot step: its dot fills when the step is done.
    /// </summary>
    public class DotSequenceView : SequenceView
    {
        public Image DotEmpty;
        public Image DotFilled;
    }
}
