// Stand-in for UnityEngine.UI.Text: a UI label that keeps its text.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
