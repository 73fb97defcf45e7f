// Stand-in for UnityEngine.UI.Image and RawImage: UI pictures that keep their sprite or texture and fill settings.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public bool preserveAspect { get; set; }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
