using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Flower counter with the journal level the flowers have reached and a bar towards the next
    /// level.
    /// </summary>
    public class FlowersHudView : ResourceHudView
    {
        public TextMeshProUGUI LevelText;
        public RectTransform LevelIcon;
        public Image LevelProgress;
    }
}
