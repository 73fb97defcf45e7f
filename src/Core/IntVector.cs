using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A tile position or step on the island grid. +X runs north-east and +Y north-west on screen.
    /// </summary>
    public struct IntVector
    {
        public static readonly IntVector Zero = new IntVector(0, 0);
        public static readonly IntVector NorthEast = new IntVector(1, 0);
        public static readonly IntVector NorthWest = new IntVector(0, 1);
        public static readonly IntVector SouthWest = new IntVector(-1, 0);
        public static readonly IntVector SouthEast = new IntVector(0, -1);

        public int X;
        public int Y;

        public IntVector(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Drops the fractions, towards zero.
        /// </summary>
        public IntVector(float x, float y)
        {
            X = (int) x;
            Y = (int) y;
        }

        public static IntVector operator +(IntVector a, IntVector b)
        {
            return new IntVector(a.X + b.X, a.Y + b.Y);
        }

        public static IntVector operator -(IntVector a, IntVector b)
        {
            return new IntVector(a.X - b.X, a.Y - b.Y);
        }

        /// <summary>
        /// Limits each axis of a step to one tile, e.g. (3, 0) gives (1, 0) and (-2, 1) gives
        /// (-1, 1).
        /// </summary>
        public IntVector ClampPlacementDirection()
        {
            return new IntVector(Mathf.Clamp(X, -1, 1), Mathf.Clamp(Y, -1, 1));
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", X, Y);
        }
    }
}
