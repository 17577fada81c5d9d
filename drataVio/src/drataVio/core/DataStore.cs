/*
 * Thin key-value store over Unity PlayerPrefs for ints and strings. Each read takes a default that
 * is returned when the key is absent. Writes go straight to PlayerPrefs, and no explicit Save is
 * called here.
 */
using UnityEngine;

namespace drataVio.core
{
    public static class DataStore
    {
        public static int GetInt(string key, int def)
        {
            return PlayerPrefs.GetInt(key, def);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static string GetString(string key, string def)
        {
            return PlayerPrefs.GetString(key, def);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
}
