// Stand-in for Unity's Time, coroutine yield instructions and Coroutine handle (Unity is not
// available here). Frames are a fixed 1/60 s of unscaled time; EngineLoop advances the clocks.
using System.Collections;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;

        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This only moves when EngineLoop advances the frame clocks, so it stays the same within a
        /// frame, unlike Unity's, which reads the real clock on every call.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_seconds;
        private float m_until = -1f;

        public WaitForSecondsRealtime(float time) { m_seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f) m_until = Time.realtimeSinceStartup + m_seconds;
                return Time.realtimeSinceStartup < m_until;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> m_stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object m_waitFor;
        internal float m_resumeAt;
        internal int m_lastFrame = -1;
        internal bool m_done;
    }
}
