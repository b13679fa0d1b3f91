/*
 * Plays a jetski's one-shot and looping effects through a list of cAudioSources slots indexed by
 * the eSounds enum, and forwards engine calls to a cJetskiEngineSound on the same object when one
 * exists. Awake fixes the list size, sets the distance range and disables doppler on every child
 * AudioSource, then applies the shared volume to each slot. The magnet, submarine and glider
 * effects are built from intro, delayed loop and outro slots that are started and stopped
 * together. Steering sounds fire once per change of steering direction.
 */
using UnityEngine;
using System.Collections.Generic;


public class cJetskiSounds:MonoBehaviour
{

	public float m_MinDistance;
	public float m_MaxDistance;

	public List<cAudioSources>	m_AudioList = new List<cAudioSources>();

	[Range(0.0f,1.0f)]
	public float		m_Volume = 1.0f;

	public float		m_TriggerSmallSteerSoundSpeed = 5.0f;
	public float		m_TriggerLargeSteerSoundSpeed = 10.0f;

	public float		m_MagnetLoopDelay = 0.7f;
	public float		m_SubmarineLoopDelay = 1.0f;
	public float		m_GliderLoopDelay = 0.3f;
	private cPlayerController	m_PlayerController;


	/// <summary>
	/// Each value is an index into m_AudioList, so inspector slots line up by position; inserting
	/// or reordering members shifts which clip each slot plays. COUNT (25) sets the list length.
	/// </summary>
	public enum eSounds
	{
		RACE_BOOST = 0,
		JETSKI_LAND,
		COIN,
		WOOD_CRASH,
		LUGGAGE,
		FRUIT,
		INFLATABLE,
		SIDE_BUMP,
		WOBBLE,
		DEATH,
		POWER_UP,
		STEER_SMALL,
		STEER_LARGE,
		MAGNET_INTRO,
		MAGNET_LOOP,
		SUBMARINE_INTRO,
		SUBMARINE_LOOP,
		SUBMARINE_OUTRO,
		SUBMARINE_SONAR,
		GLIDER_INTRO,
		GLIDER_LOOP,
		GLIDER_OUTRO,
		PINBALL_BUMPER,
		SLALOM_GATE,
		TRAMPOLINE,
		COUNT
	};


	cJetskiEngineSound			m_EngineSound;

	/// <summary>
	/// Speed at which the last steering sound fired; its sign records the direction, and 0 means a
	/// new sound may fire.
	/// </summary>
	float	m_fTriggeredSteerSpeed;
	
	void Awake()
	{

		ResizeList();

		m_PlayerController = GetComponentInParent<cPlayerController>();

		m_EngineSound = GetComponent<cJetskiEngineSound>();

		AudioSource[] aSources = GetComponentsInChildren<AudioSource>();

		for(int i=0;i<aSources.Length;++i)
		{

			aSources[i].minDistance = m_MinDistance;
			aSources[i].maxDistance = m_MaxDistance;

			aSources[i].dopplerLevel = 0.0f;

		}

		for(int i=0;i<m_AudioList.Count;++i)
		{
			if(m_AudioList[i] != null)
			{
				m_AudioList[i].SetVolumeMultiplier(m_Volume);
			}
		}

	}

	void OnEnable()
	{
		m_fTriggeredSteerSpeed = 0.0f;
	}
	
	/// <summary>
	/// Trims or pads with nulls to exactly COUNT entries so that every enum value is a valid index;
	/// null slots are skipped by PlaySound, StopSound and IsSoundPlaying.
	/// </summary>
	public void ResizeList()
	{

		int iMaxCount = (int)eSounds.COUNT;
		
		if( m_AudioList.Count > iMaxCount )
		{
			while( m_AudioList.Count > iMaxCount )
			{
				m_AudioList.RemoveAt(m_AudioList.Count-1);
			}
		}
		else
		{
			if( m_AudioList.Count < iMaxCount )
			{
				while( m_AudioList.Count < iMaxCount )
				{
					m_AudioList.Add(null);
				}
			}
		}
	}

	/// <summary>
	/// delay and variant are passed on to the slot's Play; a missing slot does nothing.
	/// </summary>
	public void PlaySound(eSounds sound,float delay = 0.0f,int variant = -1)
	{

		if(m_AudioList[(int)sound] != null)
		{
			m_AudioList[(int)sound].Play(delay,variant);
		}

	}

	public void StopSound(eSounds sound,float fadeOutTime = 0.0f)
	{

		if(m_AudioList[(int)sound] != null)
		{
			m_AudioList[(int)sound].Stop(fadeOutTime);
		}

	}

	public bool IsSoundPlaying(eSounds sound)
	{
		if(m_AudioList[(int)sound] != null)
		{
			return( m_AudioList[(int)sound].IsPlaying() );
		}

		return false;
	}

	public void StartEngine()
	{
		if(m_EngineSound != null)
		{
			m_EngineSound.StartEngine();
		}
	}

	public void StopEngine()
	{
		if(m_EngineSound != null)
		{
			m_EngineSound.StopEngine();
		}
	}

	public void SetEngineSpeed(float speed)
	{
		if(m_EngineSound != null)
		{
			m_EngineSound.SetSpeed(speed);
		}
	}

	public void SetHorizontalSpeed(float speed)
	{

		// Clears the latch when the direction flips. Speed 0 counts as positive, so it clears a
		// negative latch but not a positive one.
		if(speed >= 0.0f)
		{
			if(m_fTriggeredSteerSpeed < 0.0f )
			{
				m_fTriggeredSteerSpeed = 0.0f;
			}
		}
		else
		{
			if(m_fTriggeredSteerSpeed > 0.0f)
			{
				m_fTriggeredSteerSpeed = 0.0f;
			}
		}

		// Example with thresholds 5 and 10: speed 6 on water plays STEER_SMALL and latches 6,
		// speed 12 next frame plays nothing, and speed -11 clears the latch and plays STEER_LARGE.
		// The player controller is consulted only once the other checks pass.
		if(m_fTriggeredSteerSpeed == 0.0f && Mathf.Abs(speed) >= m_TriggerSmallSteerSoundSpeed && m_PlayerController.IsOnWater())
		{
			m_fTriggeredSteerSpeed = speed;

			if(Mathf.Abs(speed) >= m_TriggerLargeSteerSoundSpeed )
			{
				PlaySound(eSounds.STEER_LARGE);
			}
			else
			{
				PlaySound(eSounds.STEER_SMALL);
			}
		}

	}
		
	public void StartMagnet()
	{
		// Needs both slots. Each is stopped before it plays so a repeat restarts from the
		// beginning, and the loop starts m_MagnetLoopDelay after the intro.
		if(m_AudioList[(int)eSounds.MAGNET_INTRO] != null && m_AudioList[(int)eSounds.MAGNET_LOOP] != null)
		{
			StopSound(eSounds.MAGNET_INTRO);
			PlaySound(eSounds.MAGNET_INTRO);
			StopSound(eSounds.MAGNET_LOOP);
			PlaySound(eSounds.MAGNET_LOOP,m_MagnetLoopDelay);
		}
	}

	public void StopMagnet()
	{
		StopSound(eSounds.MAGNET_INTRO);
		// The loop fades out over half a second.
		StopSound(eSounds.MAGNET_LOOP,0.5f);
	}

	public bool IsMagnetPlaying()
	{

		if(IsSoundPlaying(eSounds.MAGNET_INTRO) || IsSoundPlaying(eSounds.MAGNET_LOOP))
		{
			return true;
		}

		return false;
	}

	public void StartSubmarine()
	{
		if(m_AudioList[(int)eSounds.SUBMARINE_INTRO] != null && 
			m_AudioList[(int)eSounds.SUBMARINE_LOOP] != null && 
			m_AudioList[(int)eSounds.SUBMARINE_OUTRO] != null && 
			m_AudioList[(int)eSounds.SUBMARINE_SONAR] != null)
		{
			StopSound(eSounds.SUBMARINE_INTRO);
			PlaySound(eSounds.SUBMARINE_INTRO);
			StopSound(eSounds.SUBMARINE_LOOP);
			PlaySound(eSounds.SUBMARINE_LOOP,m_SubmarineLoopDelay);
			StopSound(eSounds.SUBMARINE_SONAR);
			// Sonar starts at twice the loop delay, which is 2 seconds with the default of 1.
			PlaySound(eSounds.SUBMARINE_SONAR,m_SubmarineLoopDelay*2.0f);
		}
	}

	public void StopSubmarine()
	{
		// Acts only when some submarine slot is playing; since the outro counts, a second stop
		// during the outro plays it again.
		if(IsSubmarinePlaying())
		{
			StopSound(eSounds.SUBMARINE_INTRO);
			StopSound(eSounds.SUBMARINE_LOOP,0.5f);
			StopSound(eSounds.SUBMARINE_SONAR,0.5f);
			PlaySound(eSounds.SUBMARINE_OUTRO);
		}
	}

	public bool IsSubmarinePlaying()
	{

		if(IsSoundPlaying(eSounds.SUBMARINE_INTRO) || 
			IsSoundPlaying(eSounds.SUBMARINE_LOOP) || 
			IsSoundPlaying(eSounds.SUBMARINE_OUTRO) || 
			IsSoundPlaying(eSounds.SUBMARINE_SONAR))
		{
			return true;
		}

		return false;
	}
	
	public void StartGlider()
	{
		if(m_AudioList[(int)eSounds.GLIDER_INTRO] != null && 
			m_AudioList[(int)eSounds.GLIDER_LOOP] != null && 
			m_AudioList[(int)eSounds.GLIDER_OUTRO] != null)
		{
			StopSound(eSounds.GLIDER_INTRO);
			PlaySound(eSounds.GLIDER_INTRO);
			StopSound(eSounds.GLIDER_LOOP);
			// The glider outro is not started here; StopGlider plays it.
			PlaySound(eSounds.GLIDER_LOOP,m_GliderLoopDelay);
		}
	}

	public void StopGlider()
	{
		if(IsGliderPlaying())
		{
			StopSound(eSounds.GLIDER_INTRO);
			// The glider loop fades over 0.2 seconds while the outro starts.
			StopSound(eSounds.GLIDER_LOOP,0.2f);
			PlaySound(eSounds.GLIDER_OUTRO);
		}
	}

	public bool IsGliderPlaying()
	{
		
		if(IsSoundPlaying(eSounds.GLIDER_INTRO) || IsSoundPlaying(eSounds.GLIDER_LOOP) || IsSoundPlaying(eSounds.GLIDER_OUTRO))
		{
			return true;
		}
		
		return false;
	}

}
