using UnityEngine;

/// <summary>
/// A sound in the world (on its own AudioSource) that follows the global pause and the sound
/// setting: it registers itself with the audio manager, which calls it on every change.
/// </summary>
public class cIngameSound : MonoBehaviour
{
	private AudioSource m_AudioSource;

	void Awake()
	{
		m_AudioSource = GetComponent<AudioSource>();
	}

	void Start()
	{
		Main.AudioManager.RegisterInGameSound(this);
		// The manager only reports changes, so the current setting is applied here.
		SetSoundEnabled(Main.AudioManager.IsAudioEnabled());
	}

	public void SetSoundPaused(bool bPaused)
	{
		// The manager has no way to unregister, so it still calls sounds that were destroyed.
		if (m_AudioSource == null)
			return;

		if (bPaused)
			m_AudioSource.Pause();
		else
			m_AudioSource.UnPause();
	}

	/// <summary>
	/// Switching sound off stops it; switching it back on restarts a sound that plays on its own
	/// (play on awake).
	/// </summary>
	public void SetSoundEnabled(bool bEnabled)
	{
		if (m_AudioSource == null)
			return;

		if (!bEnabled)
			m_AudioSource.Stop();
		else if (m_AudioSource.playOnAwake && !m_AudioSource.isPlaying)
			m_AudioSource.Play();
	}
}
