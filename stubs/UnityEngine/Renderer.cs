// Stand-in for Unity's renderers: Renderer, SpriteRenderer, MeshRenderer, LineRenderer and ParticleSystemRenderer keep their settings and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public Material sharedMaterial { get; set; }

        /// <summary>A box of no size at the transform's position (there is nothing drawn to measure).</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;

        public Sprite sprite { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
