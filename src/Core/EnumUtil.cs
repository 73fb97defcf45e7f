using System;

namespace Alsanor.Adv5.Core
{
    public static class EnumUtil
    {
        /// <summary>
        /// The member of the given name, or the fallback when there is none.
        /// </summary>
        public static T Parse<T>(string name, T fallback) where T : struct
        {
            T value;
            return name != null && Enum.TryParse(name, false, out value) && Enum.IsDefined(typeof(T), value) ? value : fallback;
        }
    }
}
