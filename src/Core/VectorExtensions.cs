/*
 * Passes the vector's float x and y straight to IntVector's constructor.
 */
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public static class VectorExtensions
    {
        public static IntVector ToIntVector(this Vector2 vector)
        {
            return new IntVector(vector.x, vector.y);
        }
    }
}
