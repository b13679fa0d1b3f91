using UnityEngine;

/// <summary>
/// One jetski sound slot (see cJetskiSounds.eSounds): a set of AudioSource variants of the same
/// sound, of which one plays at a time.
/// </summary>
public class cAudioSources : MonoBehaviour
{
	public AudioSource[] m_Variants;

	[Range(0.0f, 1.0f)]
	public float m_Volume = 1.0f;

	private float m_fVolumeMultiplier = 1.0f;
	private AudioSource m_Current;
	private float m_fFadeOutTime;
	private float m_fFadeOutTimer;

	/// <summary>
	/// Plays the given variant, or a random one when variant is -1, after delay seconds. Nothing
	/// plays while sound is switched off.
	/// </summary>
	public void Play(float delay, int variant)
	{
		if (Main.AudioManager != null && !Main.AudioManager.IsAudioEnabled())
		{
			return;
		}

		if (variant < 0)
		{
			variant = Random.Range(0, m_Variants.Length);
		}

		m_fFadeOutTimer = 0.0f;
		m_Current = m_Variants[variant];
		m_Current.volume = m_Volume * m_fVolumeMultiplier;

		if (delay > 0.0f)
		{
			m_Current.PlayDelayed(delay);
		}
		else
		{
			m_Current.Play();
		}
	}

	/// <summary>
	/// Stops at once, or fades the playing variant out over fadeOutTime seconds.
	/// </summary>
	public void Stop(float fadeOutTime)
	{
		if (fadeOutTime <= 0.0f || m_Current == null || !m_Current.isPlaying)
		{
			StopAll();
			return;
		}

		m_fFadeOutTime = fadeOutTime;
		m_fFadeOutTimer = fadeOutTime;
	}

	public bool IsPlaying()
	{
		for (int i = 0; i < m_Variants.Length; i++)
		{
			if (m_Variants[i].isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	public void SetVolumeMultiplier(float multiplier)
	{
		m_fVolumeMultiplier = multiplier;

		if (m_Current != null && m_fFadeOutTimer <= 0.0f)
		{
			m_Current.volume = m_Volume * m_fVolumeMultiplier;
		}
	}

	void Update()
	{
		if (m_fFadeOutTimer <= 0.0f)
		{
			return;
		}

		m_fFadeOutTimer -= Time.deltaTime;
		if (m_fFadeOutTimer <= 0.0f)
		{
			StopAll();
		}
		else
		{
			m_Current.volume = m_Volume * m_fVolumeMultiplier * (m_fFadeOutTimer / m_fFadeOutTime);
		}
	}

	private void StopAll()
	{
		m_fFadeOutTimer = 0.0f;
		for (int i = 0; i < m_Variants.Length; i++)
		{
			m_Variants[i].Stop();
		}
	}
}
