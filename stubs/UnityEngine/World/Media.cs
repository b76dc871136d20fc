// Part of the engine stand-in: Animation, AudioSource and ParticleSystem (they play, showing and sounding nothing).
namespace UnityEngine
{
    public enum WrapMode
    {
        Loop = 2
    }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        [System.NonSerialized] bool m_Playing;

        public bool Play() => m_Playing = true;
        public bool isPlaying => m_Playing;
    }

    public class AudioSource : Behaviour
    {
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] bool m_Paused;

        public void Play()
        {
            m_Playing = true; m_Paused = false;
        }
        public void Stop()
        {
            m_Playing = false; m_Paused = false;
        }
        public void Pause()
        {
            if (m_Playing) m_Paused = true;
        }
        public void UnPause() => m_Paused = false;
        /// <summary>Playing and not paused (no clip ends: a source plays until stopped).</summary>
        public bool isPlaying => m_Playing && !m_Paused;
    }

    public class ParticleSystem : Component
    {
        [System.NonSerialized] bool m_Playing;

        public void Play(bool withChildren = true) => m_Playing = true;
        public bool isPlaying => m_Playing;
    }
}
