/*
 * Drives a jetski engine sound from speed, idle and jump state by blending several looping audio
 * channels, each tuned to a band of revs. SetSpeed, SetIdle and SetJumping set the target revs. On
 * each LateUpdate while running, UpdateEngine eases the revs toward that target with SmoothDamp,
 * adds a cyclic wobble from the variance curves, and hands the result to every channel, which sets
 * its own volume and pitch. StartEngine must run before anything updates, because LateUpdate works
 * only while the first channel is playing. Audio pauses stop the channels and restart them on
 * resume if they were playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class cJetskiEngineSound:MonoBehaviour
{

	[System.Serializable]
	public class cChannel
	{

		public AudioSource	m_AudioSource;

		public Vector2	m_RevRange;
		public Vector2	m_FullVolumeRevRange;
		public Vector2	m_PitchRange;

		[Range(0.0f,1.0f)]
		public float		m_VolumeMultiplier = 1.0f;

		public cChannel()
		{

		}

		public void Start()
		{

			// Plays at zero volume so nothing is heard until SetRevs sets a level; play is skipped
			// when the audio manager reports audio disabled.
			m_AudioSource.volume = 0.0f;

			if(Main.AudioManager == null || Main.AudioManager.IsAudioEnabled() != false)
			{
				m_AudioSource.Play();
			}
		}

		public void Stop()
		{
			m_AudioSource.Stop();
		}

		public bool IsRunning()
		{
			return( m_AudioSource.isPlaying );
		}
        public void SetRevs(float revs, float volumeMultiplier, float pitchOffset)
        {
            if(revs >= m_RevRange.x && revs <= m_RevRange.y && !Main.AudioManager.AreSoundsPaused() )
            {
                // Example with m_RevRange (0,1), m_FullVolumeRevRange (0.2,0.6) and both
                // multipliers at 1: revs 0.1 give volume 0.5, revs 0.4 give 1, and revs 0.8 give 1
                // - 0.5 = 0.5. With m_PitchRange (0.8,1.2), revs 0.1 give pitch 0.84 plus the
                // offset.
                float per_rev = (revs - m_RevRange.x) / ( m_RevRange.y - m_RevRange.x );

                if(revs < m_FullVolumeRevRange.x )
                {
                    float per;

                    per = (revs - m_RevRange.x) / (m_FullVolumeRevRange.x - m_RevRange.x);

                    m_AudioSource.volume = per*m_VolumeMultiplier * volumeMultiplier;
                }
                else
                    if(revs > m_FullVolumeRevRange.y )
                    {
                        float per;

                        per = (revs-m_FullVolumeRevRange.y)/(m_RevRange.y-m_FullVolumeRevRange.y);

                        per = 1.0f - per;
                        m_AudioSource.volume = per*m_VolumeMultiplier * volumeMultiplier;
                }
                else
                {
                    m_AudioSource.volume = m_VolumeMultiplier * volumeMultiplier;
                }

				float pitch = Mathf.Lerp(m_PitchRange.x,m_PitchRange.y,per_rev);
				m_AudioSource.pitch = pitch + pitchOffset;
			}
			else
			{
				// Outside the band, or while sounds are paused, the channel is muted but keeps
				// playing, and its pitch is left as it was.
				m_AudioSource.volume = 0.0f;
			}

		}

	}

	public List<cChannel>	m_Channels = new List<cChannel>();

	public Vector2	m_RevRange;
	[Range(0.0f,1.0f)]
	public float		m_VolumeMultiplier = 1.0f;
	public float		m_PitchOffset;
	public float		m_RevSmoothTime;
	public float		m_SpeedCap;
	public float		m_JumpingRevs;
	public AnimationCurve	m_IdleThrottle;					// Revs to use when idling.
	public AnimationCurve	m_RevVariance;					// Amount of variance at a rev.
	public AnimationCurve	m_RevVarianceRange;				// Amount of variance by rev (0-having no effect, 1-affected) which is multiplied by rev variance.
	public AnimationCurve	m_RevVarianceSpeed;				// How fast to cycle through the rev variance per rev.

	[Range(0.0f,1.0f)]
	public float		m_RevPercentage;
	private cPlayerController	m_PlayerController;
	private float				m_Revs;
	private float				m_RevSpeed;
	private float				m_TargetRevs;
	private bool				m_bIdle;
	private bool				m_bJumping;
	private float				m_fTimer;
	private bool				m_bResumeOnUnpause;

	private float m_fRevVarianceTimer;		// Position when cycling through the rev variance curve.
	private float m_fRevVarianceTime;		// Time interval of the rev variance curve.

	void Awake()
	{
		m_PlayerController = GetComponentInParent<cPlayerController>();
		// The variance cycle length is the time of the curve's last key, so m_RevVariance needs at
		// least one key.
		m_fRevVarianceTime = m_RevVariance.keys[m_RevVariance.length-1].time;

		Main.AudioManager.onPauseChanged += onPauseChanged;
	}

	void OnDestroy()
	{
		Main.AudioManager.onPauseChanged -= onPauseChanged;
	}

	void OnEnable()
	{
		// Each enable starts silent with the revs back at zero; StartEngine is needed to hear the
		// engine again.
		StopEngine();
		m_Revs = 0.0f;
		m_RevSpeed = 0.0f;
		m_fTimer = 0.0f;
		m_fRevVarianceTimer = 0.0f;
	}

	void onPauseChanged(bool paused)
	{
		if (paused)
		{
			// Remembers whether the engine was playing, so resume restarts only an engine that was
			// running and then sets its volumes at once.
			m_bResumeOnUnpause = IsRunning();
			StopEngine();
		}
		else if (m_bResumeOnUnpause)
		{
			m_bResumeOnUnpause = false;
			for(int i=0;i<m_Channels.Count;++i)
			{
				m_Channels[i].Start();
			}
			UpdateEngine();
		}
	}

	void LateUpdate()
	{
		if(IsRunning())
		{
			UpdateEngine();
		}
	}

	void UpdateEngine()
	{

		m_TargetRevs = Mathf.Lerp(m_RevRange.x,m_RevRange.y,m_RevPercentage);

		if(m_bIdle)
		{
			m_fTimer += Time.deltaTime;
			// Idle revs follow m_IdleThrottle over the time since SetIdle, overriding the speed
			// target.
			m_TargetRevs = m_IdleThrottle.Evaluate(m_fTimer);
		}
		else
		{

			if(m_PlayerController != null)
			{
				// With a player controller, the jump flag is re-read every frame, so SetJumping
				// has a lasting effect only without one; in that case the jump ends 2 seconds
				// after SetJumping reset the timer.
				m_bJumping = m_PlayerController.IsInAir();
			}

			if(m_bJumping)
			{
				m_TargetRevs = m_JumpingRevs;

				if( m_PlayerController == null )
				{
					m_fTimer += Time.deltaTime;
					if( m_fTimer >= 2.0f )
					{
						m_bJumping = false;
					}
				}
			}
		}

		m_Revs = Mathf.SmoothDamp(m_Revs,m_TargetRevs,ref m_RevSpeed,m_RevSmoothTime);

		float rev_var = UpdateRevVariance(m_Revs);
		// Variance can push revs below zero, so they are floored at 0 before reaching the
		// channels.
		float fFinalRevs = Mathf.Max(m_Revs + rev_var,0.0f);

		for(int i=0;i<m_Channels.Count;++i)
		{
			m_Channels[i].SetRevs( fFinalRevs , m_VolumeMultiplier , m_PitchOffset );
		}
	}

	/// <summary>
	/// Updates the rev variance and returns the value of the variance that should be applied to the revs (+/- amount of revs).
	/// </summary>
	/// <returns>The rev variance.</returns>
	/// <param name="revs">Revs.</param>
	float UpdateRevVariance(float revs)
	{
		// Revs are clamped to 0..1 only for sampling the speed and range curves. Example: with a
		// cycle length of 2, a timer of 1.9 and a step of 0.3 gives 2.2, which wraps to 0.2.
		revs = Mathf.Clamp01(revs);
		m_fRevVarianceTimer += Time.deltaTime * m_RevVarianceSpeed.Evaluate(revs);

		if( m_fRevVarianceTimer >= m_fRevVarianceTime )
		{
			m_fRevVarianceTimer -= m_fRevVarianceTime;
		}

		float range = m_RevVarianceRange.Evaluate(revs);
		float amt = m_RevVariance.Evaluate(m_fRevVarianceTimer);

		return amt * range;
	}

	public void StartEngine()
	{
		// The target starts at the bottom of m_RevRange until SetSpeed is called; UpdateEngine
		// runs at once so volumes are set on the start frame.
		m_RevPercentage = 0.0f;
		m_fRevVarianceTimer = 0.0f;

		for(int i=0;i<m_Channels.Count;++i)
		{
			m_Channels[i].Start();
		}

		UpdateEngine();
	}

	public void StopEngine()
	{
		for(int i=0;i<m_Channels.Count;++i)
		{
			m_Channels[i].Stop();
		}
	}

	public bool IsRunning()
	{
		if(m_Channels.Count > 0 )
		{
			// The first channel stands for all of them.
			return( m_Channels[0].IsRunning() );
		}

		return false;
	}

	public bool IsIdle()
	{
		return( m_bIdle );
	}

	public void SetIdle(bool idle)
	{
		m_bIdle = idle;
		m_fTimer = 0.0f;
	}

	public bool IsJumping()
	{
		return( m_bJumping );
	}

	public void SetJumping(bool jumping)
	{
		m_bJumping = jumping;
		m_fTimer = 0.0f;
	}

	public void SetSpeed(float speed)
	{
		// Example: with m_SpeedCap 20, speed 10 gives 0.5; speeds at or above the cap give 1, and
		// negative speeds give 0.
		m_RevPercentage = Mathf.Clamp(speed / m_SpeedCap , 0.0f , 1.0f );
	}

	public float GetRevs()
	{
		return( m_Revs );
	}

	public float GetTargetRevs()
	{
		return( m_TargetRevs );
	}

}
