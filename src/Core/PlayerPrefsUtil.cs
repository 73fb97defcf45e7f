using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// PlayerPrefs has no bools: they are kept as 1 and 0.
    /// </summary>
    public static class PlayerPrefsUtil
    {
        public static bool GetBool(string key, bool defaultValue = false)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }
    }
}
