// Stand-in for the engine's physics, particle and rendering pieces: Rigidbody/ForceMode (forces change the
// velocity; no simulation moves bodies), Collision, ParticleSystem (nothing drawn; alive for main.duration
// seconds of game time after Play), Renderer/SkinnedMeshRenderer, and the assets Material and Sprite as plain
// named placeholders.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }

        // As one physics step would apply it: Force/Acceleration over fixedDeltaTime, Impulse/VelocityChange at
        // once; mass divides Force and Impulse. A kinematic body ignores forces.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
    }

    public class Collision
    {
        readonly GameObject other;
        internal Collision(GameObject other) { this.other = other; }
        public GameObject gameObject { get { return other; } }
    }

    public class ParticleSystem : Component
    {
        float m_Duration = 5f;
        bool m_PlayOnAwake = true;
        bool started, playing;
        float startTime;

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        [Obsolete("duration property is deprecated. Use main.duration instead.")]
        public float duration { get { return m_Duration; } }
        [Obsolete("playOnAwake property is deprecated. Use main.playOnAwake instead.")]
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.Begin(); }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) if (p.Alive()) return true;
            return false;
        }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        void Begin() { started = playing = true; startTime = Time.time; }

        bool Alive()
        {
            // Play On Awake: a system first seen active, never played nor stopped, started playing just now.
            if (!started && m_PlayOnAwake && gameObject != null && gameObject.activeInHierarchy) Begin();
            if (playing && Time.time - startTime >= m_Duration) playing = false;
            return playing;
        }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        internal Material() { }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
    }
}
