using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Paths for flying objects.
    /// </summary>
    public static class VectorUtils
    {
        private const int CurvePoints = 10;
        private const float CurveBend = 0.5f;

        /// <summary>
        /// A curve from one point to the other that bows out to the left of the way, as points to
        /// run through.
        /// </summary>
        public static Vector3[] BezierCurve(Vector3 from, Vector3 to)
        {
            return Curve(from, to, 1f);
        }

        /// <summary>
        /// The same curve bowing out to the right.
        /// </summary>
        public static Vector3[] ReverseBezierCurve(Vector3 from, Vector3 to)
        {
            return Curve(from, to, -1f);
        }

        private static Vector3[] Curve(Vector3 from, Vector3 to, float side)
        {
            var way = to - from;
            var normal = new Vector3(-way.y, way.x, 0f) * (CurveBend * side);
            var control = (from + to) * 0.5f + normal;
            var points = new Vector3[CurvePoints + 1];
            for (var i = 0; i <= CurvePoints; i++)
            {
                var t = i / (float) CurvePoints;
                var u = 1f - t;
                points[i] = from * (u * u) + control * (2f * u * t) + to * (t * t);
            }

            return points;
        }
    }
}
