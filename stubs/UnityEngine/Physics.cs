// Stand-in for Unity's 3D physics queries: colliders are boxes (a BoxCollider's centre and size, any other collider a unit box), scaled and placed by their transform, and a ray hits every active, enabled collider whose box it crosses.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The world box of the collider, its transform's rotation left out.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.TransformPoint(LocalCenter()), Vector3.Scale(LocalSize(), new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z))));
            }
        }

        internal virtual Vector3 LocalCenter()
        {
            return Vector3.zero;
        }

        internal virtual Vector3 LocalSize()
        {
            return Vector3.one;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter()
        {
            return center;
        }

        internal override Vector3 LocalSize()
        {
            return size;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Every collider the ray crosses within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            var hits = new List<RaycastHit>();
            foreach (var collider in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy))
            {
                float distance;
                if (Enter(ray, collider.bounds, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = collider, point = ray.GetPoint(distance), distance = distance });
                }
            }

            // Sorting by distance is this stub's own choice; Unity documents no order for the
            // results of RaycastAll.
            return hits.OrderBy(hit => hit.distance).ToArray();
        }

        private static bool Enter(Ray ray, Bounds box, out float distance)
        {
            // Because near starts at 0, a ray whose origin lies inside a box hits that box at
            // distance 0 here, whereas Unity's raycasts do not detect colliders that contain the
            // ray's origin.
            float near = 0f;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis];
                float direction = ray.direction[axis];
                float min = box.min[axis];
                float max = box.max[axis];
                if (Mathf.Abs(direction) < 1e-9f)
                {
                    if (origin < min || origin > max)
                    {
                        distance = 0f;
                        return false;
                    }

                    continue;
                }

                float t1 = (min - origin) / direction;
                float t2 = (max - origin) / direction;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }

            distance = near;
            return near <= far;
        }
    }
}
