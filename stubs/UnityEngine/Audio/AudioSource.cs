// Stand-in for the Unity engine: AudioSource, which tracks playback state and time but makes no sound
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool bypassReverbZones;
		public bool ignoreListenerVolume;
		public float dopplerLevel = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		/// <summary>Playback position in seconds.</summary>
		public float time;

		private float m_Volume = 1f;
		[NonSerialized] private bool m_Playing;
		[NonSerialized] private bool m_Paused;
		[NonSerialized] private float m_Delay;

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		/// <summary>True from Play until Stop, Pause or the end of a non-looping clip.</summary>
		public bool isPlaying { get { return m_Playing && !m_Paused; } }

		public void Play()
		{
			m_Playing = clip != null;
			m_Paused = false;
			m_Delay = 0f;
			time = 0f;
		}

		public void PlayDelayed(float delay)
		{
			Play();
			m_Delay = delay;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			time = 0f;
		}

		public void Pause()
		{
			m_Paused = m_Playing;
		}

		public void UnPause()
		{
			m_Paused = false;
		}

		// Sound is not scaled by Time.timeScale, so playback follows unscaled time.
		internal override void StandInUpdate()
		{
			if (!isPlaying || AudioListener.pause)
				return;
			float dt = Time.unscaledDeltaTime;
			if (m_Delay > 0f)
			{
				m_Delay -= dt;
				if (m_Delay > 0f)
					return;
				dt = -m_Delay;
				m_Delay = 0f;
			}
			time += dt * Mathf.Abs(pitch);
			if (time >= clip.length)
			{
				if (loop && clip.length > 0f)
					time %= clip.length;
				else
					Stop();
			}
		}

		// A source with playOnAwake starts when it becomes active and enabled; disabling it stops it.
		internal override void StandInEnabled(bool on)
		{
			if (!on)
				Stop();
			else if (playOnAwake)
				Play();
		}
	}
}
