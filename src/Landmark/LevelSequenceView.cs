using TMPro;
using UnityEngine.UI;

namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// The last step of a level, showing the level the landmark reaches with it.
    /// </summary>
    public class LevelSequenceView : SequenceView
    {
        public TextMeshProUGUI LevelText;
        public Image LevelIcon;
    }
}
