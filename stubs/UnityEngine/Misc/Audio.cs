// Stand-in for Unity's AudioSource, AudioClip and AudioListener (UnityEngine): hold their values; play calls set a flag or count. No sound. Not Unity.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;

        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        bool m_Mute;
        float m_Volume = 1f;
        float m_Pitch = 1f;
        bool m_Loop;
        bool m_PlayOnAwake = true;
        AudioClip m_Clip;
        bool m_IsPlaying;
        int m_PlayCount;
        int m_OneShotCount;
        AudioClip m_LastOneShot;

        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = value; } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool isPlaying => m_IsPlaying;

        /// <summary>Calls of Play since the start (not Unity: for tests).</summary>
        public int playCount => m_PlayCount;
        /// <summary>Calls of PlayOneShot since the start, and the last clip given (not Unity: for tests).</summary>
        public int oneShotCount => m_OneShotCount;
        public AudioClip lastOneShot => m_LastOneShot;

        public void Play() { m_IsPlaying = true; m_PlayCount++; }
        /// <summary>
        /// The delay is ignored and isPlaying turns true at once, unlike Unity, where Play(delay)
        /// and PlayDelayed start playback later.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void Stop() { m_IsPlaying = false; }
        public void Pause() { m_IsPlaying = false; }
        public void UnPause() { m_IsPlaying = true; }
        public void PlayOneShot(AudioClip clip) { m_OneShotCount++; m_LastOneShot = clip; }
        /// <summary>
        /// volumeScale is ignored here, unlike Unity, where it scales the one-shot's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => PlayOneShot(clip);
    }

    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
        public static bool pause { get; set; }

#pragma warning disable CA2255 // a module initializer hooks the stand-in into Engine's events
        [ModuleInitializer]
        internal static void Init()
#pragma warning restore CA2255
        {
            Engine.OnReset += () => { s_Volume = 1f; pause = false; };
        }
    }
}
