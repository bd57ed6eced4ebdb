// Stand-in for Unity's SceneManager: the host registers each scene as code that builds it. A load
// takes effect at the end of the frame: every object not kept by DontDestroyOnLoad goes, the scene
// is built, then its objects wake.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static int? pending;

        internal static void Reset() { scenes.Clear(); pending = null; active = default; }

        public static void Register(string name, Action build) => scenes.Add((name, build));

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int buildIndex) => pending = buildIndex;

        public static void LoadScene(string name) => pending = scenes.FindIndex(s => s.name == name);

        internal static void LoadPending()
        {
            if (pending == null) return;
            int index = pending.Value;
            pending = null;
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.parent == null && !go.keptOnLoad) Engine.Remove(go);
            active = new Scene { name = scenes[index].name };
            Console.WriteLine($"[scene] loaded {active.name}");
            int first = Engine.objects.Count;
            Engine.loading = true;
            try { scenes[index].build(); }
            finally { Engine.loading = false; }
            Engine.Awaken(first);
        }
    }
}
