using UnityEngine;

public class GameTime : MonoSingleton<GameTime>
	{
		private float m_oldTimeScale;
		private int m_lastFrame = -1;

		[SerializeField]
        private float m_gameTime;

		[Range(0,10)]
		[SerializeField]
        private float m_timeScale;

		[SerializeField]
		public float TimeInscreaseSpeed;

		[Header("CHANGE SCENE"), SerializeField]
        public float TimeChangeSceneLoobyToGameplay;

        void Awake ()
		{
			// Reads the serialized field through the property, so it is only a copy and does not
			// set Time.timeScale.
			this.m_oldTimeScale = this.TimeScale;
		}

		public void ResetTime()
		{
			m_gameTime = 0f;
		}

		/// <summary>
		/// The first read in a frame adds that frame's time, so every reader in the frame sees the
		/// same game time.
		/// </summary>
		public float TimeCurrent 
		{
			get {
				if (m_lastFrame != Time.frameCount)
				{
					m_lastFrame = Time.frameCount;
					m_gameTime += Time.deltaTime;
				}
                return m_gameTime;
			}
		}
		public float TimeScale 
		{
			get {
				return m_timeScale;
			} 
			// Setting this also changes the global Time.timeScale.
			set { 
				m_timeScale = value;
				Time.timeScale = m_timeScale;	
			}
		}
    }
