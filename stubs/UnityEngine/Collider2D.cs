// Stand-in for Unity's 2D colliders: Collider2D, BoxCollider2D and PolygonCollider2D, whose bounds follow their transform, offset and shape.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        /// <summary>The world box around the shape's corners as the transform places them.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2[] corners = LocalCorners();
                var result = new Bounds(transform.TransformPoint(offset), Vector3.zero);
                for (int i = 0; i < corners.Length; i++)
                {
                    Vector3 point = transform.TransformPoint(corners[i] + offset);
                    if (i == 0)
                    {
                        result = new Bounds(point, Vector3.zero);
                    }
                    else
                    {
                        result.Encapsulate(point);
                    }
                }

                return result;
            }
        }

        internal virtual Vector2[] LocalCorners()
        {
            return new Vector2[0];
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2[] LocalCorners()
        {
            Vector2 half = size * 0.5f;
            return new[] { new Vector2(-half.x, -half.y), new Vector2(-half.x, half.y), new Vector2(half.x, half.y), new Vector2(half.x, -half.y) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        internal override Vector2[] LocalCorners()
        {
            return points ?? new Vector2[0];
        }
    }
}
