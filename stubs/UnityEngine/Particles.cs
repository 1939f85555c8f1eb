// Stand-in for UnityEngine's ParticleSystem (Unity is not available here): no particles are drawn;
// a system plays for its duration of game time after Play, then stops unless it loops. Duration
// and loop default to Unity's (5 s, looping) and are settable for the scene.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private float m_duration = 5f;
        [SerializeField] private bool m_loop = true;
        [NonSerialized] private bool m_playing;
        [NonSerialized] private float m_time;

        public float duration
        {
            get { return m_duration; }
            set { m_duration = Math.Max(0f, value); }
        }

        public bool loop
        {
            get { return m_loop; }
            set { m_loop = value; }
        }

        public bool isPlaying
        {
            get { return m_playing; }
        }

        // A system that is already playing goes on; a stopped one starts from the beginning.
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.m_playing)
                {
                    system.m_playing = true;
                    system.m_time = 0f;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        protected internal override void EngineUpdate()
        {
            if (!m_playing)
            {
                return;
            }
            m_time += Time.deltaTime;
            if (m_time >= m_duration)
            {
                if (!m_loop)
                {
                    m_playing = false;
                }
                else if (m_duration > 0f)
                {
                    m_time %= m_duration;
                }
            }
        }
    }
}
