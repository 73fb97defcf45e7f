// Stand-in for TextMesh Pro: TMP_Text, TextMeshProUGUI and TextMeshPro keep their text and settings and draw nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        Left = 513,
        Center = 514,
        Right = 516,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public float fontSize { get; set; } = 36f;

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        public TMP_FontAsset font { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
