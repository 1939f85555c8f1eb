using UnityEngine;

public class GameTime : MonoSingleton<GameTime>
	{
		private float m_oldTimeScale;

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
		/// Each read adds the current frame time, so reading it twice in one frame counts that
		/// frame twice.
		/// </summary>
		public float TimeCurrent 
		{
			get {
                return m_gameTime += Time.deltaTime;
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
