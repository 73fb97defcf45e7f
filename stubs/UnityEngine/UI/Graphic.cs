// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element that keeps its colour, material and raycast setting and draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return (RectTransform) transform; }
        }

        internal override void Attach(GameObject owner)
        {
            base.Attach(owner);
            owner.UseRectTransform();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
