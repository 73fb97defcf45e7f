// Stand-in for UnityEngine.Random: the static random numbers, drawn from one System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        /// <summary>A number from 0 to 1, both included.</summary>
        public static float value
        {
            get { return (float) (_random.Next(0, 16777217) / 16777216.0); }
        }

        /// <summary>A whole number from min (included) to max (excluded); min when max is not above it.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        /// <summary>A number from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
