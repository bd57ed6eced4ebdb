// Stand-in for the Unity engine's Application and PlayerPrefs. What the device would do (open a
// page, capture the screen) is printed; PlayerPrefs keeps its values in one plain text file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        public static void OpenURL(string url) => Console.WriteLine($"[host] open {url}");
        public static void CaptureScreenshot(string filename, int superSize) =>
            Console.WriteLine($"[host] screenshot {filename} size {superSize}");
    }

    /// <summary>Lines of key=value in the file at path, written again on each Set.</summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static Dictionary<string, string> values;

        internal static void Reload() { values = null; }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(path)
                        ? File.ReadAllLines(path).Where(l => l.Contains('=')).ToDictionary(l => l[..l.IndexOf('=')], l => l[(l.IndexOf('=') + 1)..])
                        : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            File.WriteAllLines(path, Values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }
}
