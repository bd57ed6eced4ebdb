// Stand-in for the anti-cheat kit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes): the values are
// kept plainly through the PlayerPrefs stand-in, under the same keys.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static int GetInt(string key) => PlayerPrefs.GetInt(key);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static bool GetBool(string key) => PlayerPrefs.GetInt(key) != 0;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
