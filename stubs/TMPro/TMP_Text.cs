// Stand-in for TextMesh Pro: TMP_Text and TextMeshProUGUI keep their text and settings and draw nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
