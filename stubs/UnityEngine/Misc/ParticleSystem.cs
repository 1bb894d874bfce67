// Stand-in for Unity's ParticleSystem (UnityEngine): holds its settings; Play/Stop set a flag and Emit counts. No particles. Not Unity.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        Color m_StartColor = new Color(1f, 1f, 1f, 1f);
        float m_EmissionRate = 10f;
        float m_StartSpeed = 5f;
        Vector3 m_ShapeRotation;
        bool m_IsPlaying;
        int m_Emitted;
        int m_PlayCount;

        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
        public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }

        /// <summary>A view on this system's shape settings (a struct, as in Unity: setting through a copy sets the system).</summary>
        public ShapeModule shape => new ShapeModule(this);

        public bool isPlaying => m_IsPlaying;
        public bool isStopped => !m_IsPlaying;

        /// <summary>Particles asked for with Emit since the start (not Unity: for tests).</summary>
        public int emittedCount => m_Emitted;
        /// <summary>Calls of Play since the start (not Unity: for tests).</summary>
        public int playCount => m_PlayCount;

        public void Play() { m_IsPlaying = true; m_PlayCount++; }
        public void Play(bool withChildren) => Play();
        public void Stop() { m_IsPlaying = false; }
        public void Stop(bool withChildren) => Stop();
        public void Pause() { m_IsPlaying = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { if (count > 0) m_Emitted += count; }

        public struct ShapeModule
        {
            readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system) { m_System = system; }

            public Vector3 rotation
            {
                get { return m_System != null ? m_System.m_ShapeRotation : Vector3.zero; }
                set { if (m_System != null) m_System.m_ShapeRotation = value; }
            }
        }
    }
}
