// Stand-in for UnityEngine.Canvas and CanvasGroup: blank UI roots that keep their sorting, camera and group settings.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }

        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;

        internal override void Attach(GameObject owner)
        {
            base.Attach(owner);
            owner.UseRectTransform();
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}
