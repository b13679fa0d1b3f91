// Stand-in for the Unity engine: UnityEngine.Playables.PlayableDirector, a timeline whose time advances while it plays.
namespace UnityEngine.Playables
{
	public enum PlayState
	{
		Paused = 0,
		Playing = 1,
	}

	public class PlayableDirector : Behaviour
	{
		// The timeline's length in seconds (the engine reads it from the playable asset).
		[SerializeField] private double m_Duration;
		[System.NonSerialized] private double m_Time;
		[System.NonSerialized] private PlayState m_State;

		public double duration
		{
			get { return m_Duration; }
		}

		public double time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public PlayState state
		{
			get { return m_State; }
		}

		public void Play()
		{
			m_State = PlayState.Playing;
		}

		public void Pause()
		{
			m_State = PlayState.Paused;
		}

		public void Stop()
		{
			m_State = PlayState.Paused;
			m_Time = 0;
		}

		// Plays on to the end, then stops there.
		internal override void StandInUpdate()
		{
			if (m_State != PlayState.Playing)
			{
				return;
			}

			m_Time += Time.deltaTime;

			if (m_Time >= m_Duration)
			{
				m_Time = m_Duration;
				m_State = PlayState.Paused;
			}
		}
	}
}
