/*
 * Wraps PlayerPrefs. Missing strings read as empty, and each SetString saves to disk at once.
 * GetBool is true only for a stored "1" and falls back to defaultValue when the key is absent.
 */
using UnityEngine;

namespace TELRINIA.Utility
{
    public class UserData
    {
        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key, string.Empty);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            if (!PlayerPrefs.HasKey(key))
                return defaultValue;
            return "1".Equals(PlayerPrefs.GetString(key));
        }
    }
}
