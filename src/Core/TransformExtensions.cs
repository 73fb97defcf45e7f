using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public static class TransformExtensions
    {
        /// <summary>
        /// A copy of the transform's GameObject under the given parent.
        /// </summary>
        public static Transform Clone(this Transform original, Transform parent)
        {
            return Object.Instantiate(original, parent, false);
        }
    }
}
