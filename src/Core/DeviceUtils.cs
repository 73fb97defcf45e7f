using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public static class DeviceUtils
    {
        private const float TabletMinDiagonalInches = 6.5f;
        private const float DefaultDpi = 160f;

        /// <summary>
        /// A screen with a diagonal of 6.5 inches or more is a tablet's; a device that reports no
        /// density is taken to have 160 dpi.
        /// </summary>
        public static bool IsTablet()
        {
            var dpi = Screen.dpi > 0 ? Screen.dpi : DefaultDpi;
            var width = Screen.width / dpi;
            var height = Screen.height / dpi;
            return Mathf.Sqrt(width * width + height * height) >= TabletMinDiagonalInches;
        }
    }
}
