/*
 * Shows and hides the magnet power-up visual. Awake collects every child particle object and
 * starts everything hidden, and Open shows them all. Close fires the close animation trigger and
 * hides the particles, and MagnetCloseAnimationComplete then deactivates the object. ForceClose
 * hides everything at once without the animation.
 */
using UnityEngine;

public class cMagnetEffect : MonoBehaviour
{
	private readonly int ANIM_MAGNETCLOSE = Animator.StringToHash("MagnetClose");
	private readonly int ANIM_RUNNINGOUT  = Animator.StringToHash("RunningOut");

	private Animator     m_MagnetAnimator;
	private GameObject[] m_Effects;
	private int          m_nEffectsLength;

	private bool m_bMagnetOpen;
	private bool m_bMagnetRunningOut;

	private void Awake()
	{
		m_MagnetAnimator = GetComponent<Animator>();

		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		m_nEffectsLength = particles.Length;
		m_Effects = new GameObject[m_nEffectsLength];

		for (int i = 0; i < m_nEffectsLength; i++)
		{
			m_Effects[i] = particles[i].gameObject;
			m_Effects[i].SetActive(false);
		}

		gameObject.SetActive(false);
	}

	public void Open()
	{
		m_bMagnetOpen       = true;
		m_bMagnetRunningOut = false;
		gameObject.SetActive(true);

		for (int i = 0; i < m_nEffectsLength; i++)
			m_Effects[i].SetActive(true);
	}

	public void Close()
	{
		if (m_bMagnetOpen)
		{
			// Once the race is completing or finished, the close animation is skipped and the
			// object is hidden immediately.
			if (Main.RaceManager.m_RaceState == cRaceManager.eRaceStates.COMPLETING ||
				Main.RaceManager.m_RaceState == cRaceManager.eRaceStates.FINISHED)
			{
				ForceClose();
				return;
			}

			m_bMagnetOpen = false;
			m_MagnetAnimator.SetTrigger(ANIM_MAGNETCLOSE);

			for (int i = 0; i < m_nEffectsLength; i++)
				m_Effects[i].SetActive(false);
		}
	}

	public void ForceClose()
	{
		if (m_bMagnetOpen)
		{
			m_bMagnetOpen = false;

			for (int i = 0; i < m_nEffectsLength; i++)
				m_Effects[i].SetActive(false);

			gameObject.SetActive(false);
		}
	}

	public void MagnetCloseAnimationComplete()
	{
			// Deactivates only if no Open has happened since Close, so a late animation event does
			// not hide a reopened magnet.
			if (!m_bMagnetOpen)
			{
				gameObject.SetActive(false);
			}
	}

	public void RunningOut()
	{
		// The running-out trigger fires once per opening, because Open resets the flag.
		if (!m_bMagnetRunningOut)
		{
			m_MagnetAnimator.SetTrigger(ANIM_RUNNINGOUT);
			m_bMagnetRunningOut = true;
		}
	}
}
