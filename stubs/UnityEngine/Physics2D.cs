// Stand-in for UnityEngine.Physics2D: two colliders touch when both are active and enabled and their bounds overlap in x and y.
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static bool IsTouching(Collider2D collider1, Collider2D collider2)
        {
            if (collider1 == null || collider2 == null || !collider1.isActiveAndEnabled || !collider2.isActiveAndEnabled)
            {
                return false;
            }

            Bounds a = collider1.bounds;
            Bounds b = collider2.bounds;
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }

        /// <summary>The active, enabled colliders whose bounds hold the point in x and y.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.isActiveAndEnabled)
                .Where(c =>
                {
                    Bounds b = c.bounds;
                    return b.min.x <= point.x && b.max.x >= point.x && b.min.y <= point.y && b.max.y >= point.y;
                })
                .ToArray();
        }
    }
}
