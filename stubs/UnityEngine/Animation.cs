// Stand-in for UnityEngine's animation types (Unity is not available here): legacy Animation with
// its AnimationStates, AnimationClip with AnimationEvents, and the Animator with its
// RuntimeAnimatorController. Nothing is posed; states keep their time, speed, wrap mode, layer,
// weight and enabled flag, advance every frame, and clip events call methods by SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class AnimationClip : Object
    {
        [SerializeField] private float m_length;
        [SerializeField] private WrapMode m_wrapMode;
        [SerializeField] private bool m_legacy;
        [SerializeField] private AnimationEvent[] m_events = new AnimationEvent[0];
        [NonSerialized] private AnimationEvent[] m_sorted;

        // Read-only in Unity (it comes from the keys); settable here so the scene can give it.
        public float length
        {
            get { return m_length; }
            set { m_length = Math.Max(0f, value); }
        }

        public WrapMode wrapMode
        {
            get { return m_wrapMode; }
            set { m_wrapMode = value; }
        }

        public bool legacy
        {
            get { return m_legacy; }
            set { m_legacy = value; }
        }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null)
            {
                throw new ArgumentNullException(nameof(evt));
            }
            AnimationEvent[] list = new AnimationEvent[m_events.Length + 1];
            m_events.CopyTo(list, 0);
            list[m_events.Length] = evt;
            m_events = list;
            m_sorted = null;
        }

        // Events in time order; events with the same time keep the order they were added in.
        internal AnimationEvent[] SortedEvents
        {
            get
            {
                if (m_sorted == null)
                {
                    m_sorted = m_events.OrderBy(e => e.time).ToArray();
                }
                return m_sorted;
            }
        }
    }

    public class AnimationState
    {
        private readonly string m_name;
        private AnimationClip m_clip;
        private readonly Animation m_animation;
        private float m_time;
        private bool m_enabled;
        private bool m_backward;
        private int m_cursor;
        private int m_version;
        private float m_fadeTarget;
        private float m_fadeRate;
        private bool m_stopWhenFaded;

        internal AnimationState(AnimationClip clip, string name, Animation owner)
        {
            m_clip = clip;
            m_name = name;
            m_animation = owner;
            wrapMode = clip.wrapMode;
            speed = 1f;
        }

        public string name
        {
            get { return m_name; }
        }

        public float length
        {
            get { return m_clip.length; }
        }

        public float speed { get; set; }
        public int layer { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }

        // An enabled state is a playing state: it advances every frame.
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                if (!value)
                {
                    m_fadeRate = 0f;
                }
            }
        }

        public float time
        {
            get { return m_time; }
            set
            {
                m_time = value;
                m_backward = false;
                SeekEvents();
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? m_time / length : 0f; }
            set { time = value * length; }
        }

        internal void Rewind()
        {
            time = 0f;
        }

        internal void StopAndRewind()
        {
            enabled = false;
            weight = 0f;
            Rewind();
        }

        internal void FadeTo(float target, float fadeLength, bool stopWhenFaded)
        {
            m_fadeTarget = target;
            m_fadeRate = 1f / fadeLength;
            m_stopWhenFaded = stopWhenFaded;
        }

        internal void CancelFade()
        {
            m_fadeRate = 0f;
        }

        private WrapMode EffectiveWrapMode
        {
            get
            {
                WrapMode mode = wrapMode;
                if (mode == WrapMode.Default && m_animation != null)
                {
                    mode = m_animation.wrapMode;
                }
                return mode == WrapMode.Default ? WrapMode.Once : mode;
            }
        }

        // Events at or after the current time are still to fire.
        private void SeekEvents()
        {
            m_version++;
            AnimationEvent[] events = m_clip.SortedEvents;
            m_cursor = 0;
            while (m_cursor < events.Length && events[m_cursor].time < m_time)
            {
                m_cursor++;
            }
        }

        internal void UpdateFade(float deltaTime)
        {
            if (m_fadeRate <= 0f)
            {
                return;
            }
            float step = m_fadeRate * deltaTime;
            if (Math.Abs(m_fadeTarget - weight) <= step)
            {
                weight = m_fadeTarget;
                m_fadeRate = 0f;
                if (m_stopWhenFaded && weight <= 0f)
                {
                    StopAndRewind();
                }
            }
            else
            {
                weight += weight < m_fadeTarget ? step : -step;
            }
        }

        // Moves the time by delta seconds, firing the clip's events on owner's gameObject. A
        // non-looping state ends at the clip's end: for the legacy Animation it is stopped and
        // rewound; with holdAtEnd (the Animator) it stays at the end, no longer running. The events
        // due in one update all fire; it stops early when an event changes this state.
        internal void Advance(float delta, Behaviour owner, bool holdAtEnd)
        {
            int version = m_version;
            float len = length;
            WrapMode mode = EffectiveWrapMode;
            if (delta < 0f)
            {
                // Played backwards: no events, ends at the start.
                m_time = Math.Max(0f, m_time + delta);
                if (m_time <= 0f && mode != WrapMode.ClampForever && mode != WrapMode.Loop && mode != WrapMode.PingPong)
                {
                    enabled = false;
                }
                SeekEvents();
                return;
            }
            float remaining = delta;
            int passes = 0;
            while (true)
            {
                if (m_backward)
                {
                    float back = m_time - remaining;
                    if (back > 0f)
                    {
                        m_time = back;
                        return;
                    }
                    remaining = -back;
                    m_backward = false;
                    m_time = 0f;
                    m_cursor = 0;
                }
                float end = m_time + remaining;
                if (end < len)
                {
                    if (FireUpTo(end, owner, version))
                    {
                        m_time = end;
                    }
                    return;
                }
                if (!FireUpTo(len, owner, version))
                {
                    return;
                }
                remaining = end - len;
                if (mode == WrapMode.ClampForever)
                {
                    m_time = len;
                    return;
                }
                if (mode != WrapMode.Loop && mode != WrapMode.PingPong)
                {
                    if (holdAtEnd)
                    {
                        m_time = len;
                        enabled = false;
                        m_version++;
                    }
                    else
                    {
                        StopAndRewind();
                    }
                    return;
                }
                if (len <= 0f)
                {
                    m_time = 0f;
                    return;
                }
                if (++passes > 64)
                {
                    remaining %= len;
                }
                if (mode == WrapMode.Loop)
                {
                    m_time = 0f;
                    m_cursor = 0;
                }
                else
                {
                    m_time = len;
                    m_backward = true;
                }
            }
        }

        private bool FireUpTo(float limit, Behaviour owner, int version)
        {
            AnimationEvent[] events = m_clip.SortedEvents;
            while (m_cursor < events.Length && events[m_cursor].time <= limit)
            {
                AnimationEvent evt = events[m_cursor++];
                m_time = Math.Max(m_time, evt.time);
                owner.SendMessage(evt.functionName, null);
                if (m_version != version || !m_enabled || !owner.gameObject.activeInHierarchy)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip[] m_clips = new AnimationClip[0];
        [SerializeField] private string[] m_clipNames = new string[0];
        [SerializeField] private WrapMode m_wrapMode;
        [NonSerialized] private List<AnimationState> m_states;
        [NonSerialized] private Animation m_statesOwner;

        public WrapMode wrapMode
        {
            get { return m_wrapMode; }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in States)
                {
                    if (state.name == name)
                    {
                        return state;
                    }
                }
                return null;
            }
        }

        // States are made from the serialized clip list for each instance, so a clone made by
        // Instantiate gets its own states.
        private List<AnimationState> States
        {
            get
            {
                if (m_states == null || !ReferenceEquals(m_statesOwner, this))
                {
                    m_statesOwner = this;
                    m_states = new List<AnimationState>();
                    for (int i = 0; i < m_clips.Length; i++)
                    {
                        SetState(m_clips[i], m_clipNames[i]);
                    }
                }
                return m_states;
            }
        }

        private void SetState(AnimationClip clip, string name)
        {
            int index = m_states.FindIndex(s => s.name == name);
            AnimationState state = new AnimationState(clip, name, this);
            if (index >= 0)
            {
                m_states[index] = state;
            }
            else
            {
                m_states.Add(state);
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                throw new ArgumentNullException(nameof(clip));
            }
            List<AnimationState> states = States;
            int index = Array.IndexOf(m_clipNames, newName);
            // Copies, so a prefab and its clones never share the arrays.
            AnimationClip[] clips = (AnimationClip[])m_clips.Clone();
            string[] names = (string[])m_clipNames.Clone();
            if (index < 0)
            {
                Array.Resize(ref clips, clips.Length + 1);
                Array.Resize(ref names, names.Length + 1);
                index = clips.Length - 1;
            }
            clips[index] = clip;
            names[index] = newName;
            m_clips = clips;
            m_clipNames = names;
            SetState(clip, newName);
        }

        // Stops the other states of the same layer; a state that is not playing starts from the
        // beginning, a playing one goes on.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in States)
            {
                if (other != state && other.layer == state.layer && other.enabled)
                {
                    other.StopAndRewind();
                }
            }
            if (!state.enabled)
            {
                state.Rewind();
            }
            state.CancelFade();
            state.enabled = true;
            state.weight = 1f;
            return true;
        }

        // Fades the state in and the other playing states of its layer out over fadeLength
        // seconds; those are stopped once faded out. The state's time is kept.
        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return;
            }
            if (fadeLength <= 0f)
            {
                Play(animation);
                return;
            }
            foreach (AnimationState other in States)
            {
                if (other != state && other.layer == state.layer && other.enabled)
                {
                    other.FadeTo(0f, fadeLength, true);
                }
            }
            state.enabled = true;
            state.FadeTo(1f, fadeLength, false);
        }

        public void Stop()
        {
            foreach (AnimationState state in States)
            {
                state.StopAndRewind();
            }
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.StopAndRewind();
            }
        }

        protected internal override void EngineUpdate()
        {
            float deltaTime = Time.deltaTime;
            foreach (AnimationState state in States.ToArray())
            {
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return;
                }
                if (state.enabled)
                {
                    state.UpdateFade(deltaTime);
                }
                if (state.enabled)
                {
                    state.Advance(deltaTime * state.speed, this, false);
                }
            }
        }
    }

    // Holds the clips; in Unity it comes from an AnimatorController asset. Here each clip is one
    // state of the base layer, named after the clip, and the first clip is the default state.
    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_clips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get { return m_clips; }
            set { m_clips = value ?? new AnimationClip[0]; }
        }
    }

    // Plays one state at a time. It enters the default state (the controller's first clip) when it
    // first updates. A clip whose wrapMode is Loop or PingPong repeats; any other clip stops at its
    // end. Time advances by Time.deltaTime while the Animator is enabled and active.
    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_controller;
        [NonSerialized] private Dictionary<AnimationClip, AnimationState> m_states;
        [NonSerialized] private Animator m_statesOwner;
        [NonSerialized] private AnimationState m_current;
        [NonSerialized] private int m_lastUpdateFrame = -2;

        private Dictionary<AnimationClip, AnimationState> States
        {
            get
            {
                if (m_states == null || !ReferenceEquals(m_statesOwner, this))
                {
                    m_statesOwner = this;
                    m_states = new Dictionary<AnimationClip, AnimationState>();
                    m_current = null;
                    m_lastUpdateFrame = -2;
                }
                return m_states;
            }
        }

        private AnimationState StateOf(AnimationClip clip)
        {
            AnimationState state;
            if (!States.TryGetValue(clip, out state))
            {
                state = new AnimationState(clip, clip.name, null);
                state.wrapMode = clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong ? clip.wrapMode : WrapMode.Once;
                m_states[clip] = state;
            }
            return state;
        }

        private AnimationClip FindClip(string stateName)
        {
            if (m_controller == null)
            {
                return null;
            }
            foreach (AnimationClip clip in m_controller.animationClips)
            {
                if (clip != null && clip.name == stateName)
                {
                    return clip;
                }
            }
            // Accepts a full path such as "Base Layer.Intro".
            int dot = stateName.LastIndexOf('.');
            return dot >= 0 ? FindClip(stateName.Substring(dot + 1)) : null;
        }

        private AnimationState DefaultState
        {
            get
            {
                if (m_controller == null || m_controller.animationClips.Length == 0 || m_controller.animationClips[0] == null)
                {
                    return null;
                }
                return StateOf(m_controller.animationClips[0]);
            }
        }

        // Without a normalizedTime, a state that is already running goes on and any other starts
        // from the beginning.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            AnimationClip clip = stateName == null ? null : FindClip(stateName);
            if (clip == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            Enter(StateOf(clip), normalizedTime);
        }

        // Hash 0 means the current state (the default state before any other was entered). Hashes
        // of named states are not produced here, so any other hash is not found.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Dictionary<AnimationClip, AnimationState> states = States;
            AnimationState state = stateNameHash == 0 ? m_current ?? DefaultState : null;
            if (state == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateNameHash);
                return;
            }
            Enter(state, normalizedTime);
        }

        private void Enter(AnimationState state, float normalizedTime)
        {
            bool running = state == m_current && state.enabled && m_lastUpdateFrame >= Time.frameCount - 1;
            m_current = state;
            state.enabled = true;
            state.weight = 1f;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                state.normalizedTime = normalizedTime;
            }
            else if (!running)
            {
                state.Rewind();
            }
        }

        protected internal override void EngineUpdate()
        {
            Dictionary<AnimationClip, AnimationState> states = States;
            if (m_current == null && DefaultState != null)
            {
                Enter(DefaultState, 0f);
            }
            m_lastUpdateFrame = Time.frameCount;
            if (m_current != null && m_current.enabled)
            {
                m_current.Advance(Time.deltaTime, this, true);
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    // Stopped by one of its events: the next Play starts over.
                    m_lastUpdateFrame = -2;
                }
            }
        }
    }
}
