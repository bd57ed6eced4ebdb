// Stand-in for the Unity engine's player loop, which the host (example/) drives: frames at
// Application.targetFrameRate, fixed steps with FixedUpdate and 2D physics, Update, coroutines,
// Invoke, tweens, key presses, deferred Destroy and scene loads, and the messages to the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public double until; public int afterFrame; public bool done; }
        internal class Pending { public MonoBehaviour owner; public string name; public double at; }

        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Func<float, bool>> tweens = new List<Func<float, bool>>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool loading, inFixedStep;
        internal static double time, fixedTime;
        internal static float frameDelta;
        internal static int frame;

        /// <summary>Empties the world and sets the clock back, for a new start of the host.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Remove(go);
            routines.Clear(); invokes.Clear(); tweens.Clear(); toDestroy.Clear(); touching.Clear();
            Input.pressed.Clear();
            time = fixedTime = 0; frame = 0; frameDelta = 0; Time.timeScale = 1f;
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reload();
            RenderSettings.skybox = null;
        }

        public static void PressKey(KeyCode key) => Input.pressed.Add(key);

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds * Rate);
            for (int i = 0; i < n; i++) Frame();
        }

        internal static int Rate => Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;

        public static void Frame()
        {
            frame++;
            frameDelta = Time.timeScale / Rate;
            time += frameDelta;
            foreach (MonoBehaviour m in Live<MonoBehaviour>()) Begin(m);
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-9)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixedStep = true;
                foreach (MonoBehaviour m in Live<MonoBehaviour>()) if (m.live) Send(m, "FixedUpdate");
                Physics();
                inFixedStep = false;
            }
            foreach (MonoBehaviour m in Live<MonoBehaviour>()) { Begin(m); if (m.live) Send(m, "Update"); }
            foreach (Routine r in routines.ToArray())
                if (!r.done && frame > r.afterFrame && r.until <= time + 1e-6) Resume(r);
            routines.RemoveAll(r => r.done);
            foreach (Pending p in invokes.ToArray())
                if (p.at <= time + 1e-6 && invokes.Remove(p)) Call(p.owner, p.name, null);
            foreach (Func<float, bool> t in tweens.ToArray()) if (t(frameDelta)) tweens.Remove(t);
            Input.pressed.Clear();
            SceneManagement.SceneManager.LoadPending();
            foreach (Object o in toDestroy.ToArray()) Remove(o as GameObject ?? ((Component)o).gameObject);
            toDestroy.Clear();
        }

        static void Begin(MonoBehaviour m)
        {
            if (m.live && !m.started) { m.started = true; Send(m, "Start"); }
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is T t && go.activeInHierarchy) yield return t;
        }

        internal static void Remove(GameObject go)
        {
            foreach (Transform t in go.transform.Tree())
            {
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
                foreach (Component c in t.gameObject.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour m) { StopRoutines(m, null); invokes.RemoveAll(p => p.owner == m); }
                }
            }
            go.transform.parent = null;
        }

        /// <summary>Wakes and enables or disables a component to match its object and its enabled flag.</summary>
        internal static void Sync(Component c)
        {
            if (loading || c.destroyed) return;
            bool active = c.gameObject.activeInHierarchy;
            if (c is MonoBehaviour m && active && !m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (c is Behaviour b)
            {
                bool on = b.enabled && b.gameObject.activeInHierarchy;
                if (on != b.live) { b.live = on; Send(b, on ? "OnEnable" : "OnDisable"); }
            }
        }

        /// <summary>Wakes every object built by a scene, once all of them exist and are wired.</summary>
        internal static void Awaken(int from)
        {
            foreach (GameObject go in objects.Skip(from).ToArray())
                foreach (Component c in go.components.ToArray()) Sync(c);
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            if (Method(c.GetType(), message, arg == null ? 0 : 1) != null) Call(c, message, arg);
        }

        static MethodInfo Method(Type type, string name, int args)
        {
            if (!methods.TryGetValue((type, name, args), out MethodInfo mi))
            {
                for (Type t = type; t != null && mi == null; t = t.BaseType)
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                methods[(type, name, args)] = mi;
            }
            return mi;
        }

        /// <summary>Calls a script's method by name, logging what it throws as the engine's console would.</summary>
        internal static object Call(Component c, string name, object arg)
        {
            MethodInfo mi = Method(c.GetType(), name, arg == null ? 0 : 1);
            if (mi == null) { Console.WriteLine($"[engine] {c.GetType().Name} has no method {name}"); return null; }
            try { return mi.Invoke(c, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"[error] {c.GetType().Name}.{name}: {e.InnerException?.GetType().Name}: {e.InnerException?.Message}");
                return null;
            }
        }

        internal static void Resume(Routine r)
        {
            if (!routines.Contains(r)) routines.Add(r);
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                Console.WriteLine($"[error] {r.owner.GetType().Name}.{r.name}: {e.GetType().Name}: {e.Message}");
                more = false;
            }
            if (!more) { r.done = true; return; }
            r.afterFrame = frame;
            r.until = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines)
                if (r.owner == owner && (name == null || r.name == name)) r.done = true;
        }

        static void Physics()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D rb in Live<Rigidbody2D>())
            {
                if (!rb.isKinematic)
                {
                    rb.velocity += (new Vector2(0, -9.81f * rb.gravityScale) + rb.force / rb.mass) * dt;
                    rb.angularVelocity += rb.torque / rb.inertia * Mathf.Rad2Deg * dt;
                    rb.angularVelocity *= 1f / (1f + dt * rb.angularDrag);
                    Transform t = rb.transform;
                    t.position += (Vector3)(rb.velocity * dt);
                    t.eulerAngles = t.eulerAngles + new Vector3(0, 0, rb.angularVelocity * dt);
                }
                rb.force = new Vector2(0, 0);
                rb.torque = 0;
            }
            List<BoxCollider2D> boxes = Live<BoxCollider2D>().Where(b => b.enabled).ToList();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    // Boxes are compared as axis-aligned rectangles at their transform positions,
                    // ignoring rotation, scale and offset, unlike Unity, where a collider turns
                    // and scales with its transform.
                    if (Math.Abs(pa.x - pb.x) >= (a.size.x + b.size.x) / 2 || Math.Abs(pa.y - pb.y) >= (a.size.y + b.size.y) / 2) continue;
                    now.Add((a, b));
                    // Each overlap is reported as a trigger and nothing pushes the bodies apart,
                    // unlike Unity, where colliders that are not triggers collide.
                    string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    foreach (Component c in a.gameObject.components.ToArray()) if (c is MonoBehaviour) Send(c, message, b);
                    foreach (Component c in b.gameObject.components.ToArray()) if (c is MonoBehaviour) Send(c, message, a);
                }
            // A pair that stops overlapping is just dropped; no OnTriggerExit2D is sent, unlike
            // Unity.
            touching = now;
        }
    }
}
