// Stand-in for UnityEngine.Camera: draws nothing; screen and world points are the same, so the conversions give back the point.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float? _aspect;

        public float orthographicSize { get; set; } = 5f;

        public float depth { get; set; }

        /// <summary>The part of the screen drawn to, from 0 to 1.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>Width over height of the part of the screen drawn to, unless set.</summary>
        public float aspect
        {
            get
            {
                float height = Screen.height * rect.height;
                return _aspect ?? (height <= 0f ? 1f : Screen.width * rect.width / height);
            }
            set { _aspect = value; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        /// <summary>A ray from the screen point at the camera's depth, looking forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
        }
    }

    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + _direction * distance;
        }
    }
}
