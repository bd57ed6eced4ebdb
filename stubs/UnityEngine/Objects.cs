// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour (coroutines and Invoke by method name) and Transform. Messages such as Awake,
// OnEnable and Update reach the scripts through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        /// <summary>As in Unity, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b) => a is null ? !b : b is null ? !a : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>Removes the object at the end of the frame.</summary>
        public static void Destroy(Object o) { Engine.toDestroy.Add(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? ((Component)o).gameObject;
            // In this stub, a child object marks its root as kept; Unity keeps only root objects
            // and warns for the others.
            go.transform.root.gameObject.keptOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.Sync(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (Transform t in transform.Tree())
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (!value && c is MonoBehaviour m) Engine.StopRoutines(m, null);
                    Engine.Sync(c);
                }
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (Transform t in transform.Tree())
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components)
                        if (c is T x) found.Add(x);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool live;
        public bool enabled
        {
            get => isEnabled;
            set { isEnabled = value; Engine.Sync(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        /// <summary>Runs the named method as a coroutine up to its first yield, then each frame as it asks.</summary>
        public void StartCoroutine(string methodName, object value)
        {
            object it = Engine.Call(this, methodName, value);
            if (it is IEnumerator e) Engine.Resume(new Engine.Routine { owner = this, name = methodName, body = e });
        }

        public void StopCoroutine(string methodName) => Engine.StopRoutines(this, methodName);

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Pending { owner = this, name = methodName, at = Engine.time + time });

        public void CancelInvoke() => Engine.invokes.RemoveAll(p => p.owner == this);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        Vector3 local, euler;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get => local; set => local = value; }

        public Vector3 position
        {
            // In this stub the world position is the parent's position plus the local one, so the
            // parent's rotation and scale are ignored; Unity applies both.
            get => parentTransform == null ? local : parentTransform.position + local;
            set => local = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Kept within 0..360 on each axis.</summary>
        public Vector3 eulerAngles
        {
            get => euler;
            set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
            }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        internal IEnumerable<Transform> Tree()
        {
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform t in c.Tree()) yield return t;
        }

        /// <summary>
        /// In this stub the angles are simply added to the stored Euler angles; Unity composes the
        /// turn as a rotation, which can differ when more than one axis turns.
        /// </summary>
        public void Rotate(float x, float y, float z) => eulerAngles = euler + new Vector3(x, y, z);

        /// <summary>Turns the position about the axis through point, and the rotation with it.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis * (1f / axis.magnitude);
            Vector3 v = position - point;
            double r = angle / Mathf.Rad2Deg;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            position = point + v * c + Vector3.Cross(k, v) * s + k * (Vector3.Dot(k, v) * (1 - c));
            // In this stub the rotation follows by adding axis times angle to the Euler angles;
            // Unity composes a true rotation about the axis.
            eulerAngles = euler + k * angle;
        }

        static float Wrap(float a)
        {
            a %= 360f;
            if (a < 0) a += 360f;
            return a >= 360f ? 0f : a;
        }
    }
}
