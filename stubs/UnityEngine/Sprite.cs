// Stand-in for UnityEngine.Sprite: a blank image asset that keeps its texture, rect, pivot and size.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite() : this(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public Texture2D texture { get; }

        public Rect rect { get; }

        /// <summary>The pivot in pixels from the rect's lower left corner.</summary>
        public Vector2 pivot { get; }

        public float pixelsPerUnit { get; }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite(texture, rect, pivot, pixelsPerUnit) { name = texture == null ? "Sprite" : texture.name };
        }
    }
}
