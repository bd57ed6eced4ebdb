// Stand-in for the Unity engine's built-in components and services that src/ uses: sound, the
// animator, materials and renderers, particle systems, 2D and 3D physics bodies and colliders,
// WaitForSeconds and the editor attributes. What a device or the renderer would do is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once the clip has
        /// ended.
        /// </summary>
        public void Play() { isPlaying = true; Console.WriteLine($"[audio] play {name}"); }
        public void Stop() { isPlaying = false; Console.WriteLine($"[audio] stop {name}"); }
    }

    /// <summary>Keeps the parameters that the scripts set; no animation is played.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetInteger(string name, int value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        /// <summary>
        /// A trigger stays set until Rebind, unlike Unity, where a transition that uses it resets
        /// it.
        /// </summary>
        public void SetTrigger(string name) => values[name] = true;
        public float GetFloat(string name) => values.TryGetValue(name, out object v) ? (float)v : 0f;
        public void Rebind() => values.Clear();
    }

    public class Material : Object
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    /// <summary>Alive from Play until its duration has run; emits nothing.</summary>
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float duration = 1f;
        double playedAt = double.NaN;

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
                p.playedAt = Engine.time;
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
                if (Engine.time - p.playedAt < p.duration) return true;
            return false;
        }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>Degrees a second.</summary>
        public float angularVelocity;
        public bool isKinematic;
        public float mass = 1f, inertia = 1f, gravityScale = 1f, angularDrag = 0.05f;
        internal Vector2 force;
        internal float torque;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += t / inertia * Mathf.Rad2Deg;
            else torque += t;
        }
    }

    public class Collider2D : Behaviour { }

    /// <summary>A trigger box of this size, centred on its transform.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class SphereCollider : Collider { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
