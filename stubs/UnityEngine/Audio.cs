// Stand-in for UnityEngine's AudioClip and AudioSource (Unity is not available here): no sound is
// made; a clip has a length and a source plays it for that long in unscaled time (audio goes on
// while Time.timeScale is 0), looping or not, with one-shots tracked beside the main clip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private int m_samples;
        [SerializeField] private int m_frequency;

        public float length
        {
            get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (channels <= 0)
            {
                Debug.LogError("AudioClip.Create failed. Number of channels must be greater than 0.");
                return null;
            }
            if (frequency <= 0)
            {
                Debug.LogError("AudioClip.Create failed. Frequency must be greater than 0.");
                return null;
            }
            if (lengthSamples <= 0)
            {
                Debug.LogError("AudioClip.Create failed. Length must be greater than 0.");
                return null;
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_samples = lengthSamples;
            clip.m_frequency = frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_clip;
        [SerializeField] private bool m_loop;
        [NonSerialized] private bool m_playing;
        [NonSerialized] private bool m_paused;
        [NonSerialized] private float m_time;
        [NonSerialized] private List<float> m_oneShots = new List<float>();

        public AudioClip clip
        {
            get { return m_clip; }
            set { m_clip = value; }
        }

        public bool loop
        {
            get { return m_loop; }
            set { m_loop = value; }
        }

        // True while the main clip or a one-shot plays; false while paused.
        public bool isPlaying
        {
            get { return !m_paused && (m_playing || OneShots.Count > 0); }
        }

        private List<float> OneShots
        {
            get
            {
                if (m_oneShots == null)
                {
                    m_oneShots = new List<float>();
                }
                return m_oneShots;
            }
        }

        public void Play()
        {
            if (m_clip == null)
            {
                return;
            }
            m_playing = true;
            m_paused = false;
            m_time = 0f;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
            OneShots.Clear();
        }

        public void Pause()
        {
            m_paused = true;
        }

        public void UnPause()
        {
            m_paused = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            // volumeScale is ignored here, unlike Unity, which scales the one-shot's volume by it.
            OneShots.Add(clip.length);
        }

        protected internal override void EngineUpdate()
        {
            if (m_paused)
            {
                return;
            }
            float deltaTime = Time.unscaledDeltaTime;
            List<float> oneShots = OneShots;
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                oneShots[i] -= deltaTime;
                if (oneShots[i] <= 0f)
                {
                    oneShots.RemoveAt(i);
                }
            }
            if (!m_playing)
            {
                return;
            }
            float length = m_clip != null ? m_clip.length : 0f;
            m_time += deltaTime;
            if (m_time >= length)
            {
                if (m_loop && length > 0f)
                {
                    m_time %= length;
                }
                else if (!m_loop)
                {
                    m_playing = false;
                    m_time = 0f;
                }
            }
        }
    }
}
