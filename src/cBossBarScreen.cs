/*
 * Shows progress toward the selected island's boss as a bar filled by the island's house and props
 * upgrade levels added together and divided by 8. UpdateBar starts a timed fill from one level
 * below the current sum. While it runs, Update lerps the bar and a rising tone plays. When the
 * time is up, Refresh snaps the bar to the saved value and the component disables itself. Refresh
 * also chooses between the boss bar and the complete bar and shows the icon of character
 * currentIsland + 1 with its padlock. After RequestBossBarUnlockAnimation, it plays the unlock
 * effect once.
 */
using UnityEngine;
using UnityEngine.UI;

public class cBossBarScreen : MonoBehaviour, IAwake
{
	public GameObject m_BossProgressBar;
	public GameObject m_CompleteBar;

	public Image m_BossImage;

	public GameObject m_Padlock;

	public cProgressBar m_ProgressBarFill;
	public GameObject m_ProgressBarFull;
	public Animation m_FullBar_FX;

	public float m_fBarUpdateTime = 0.75f;
	/// <summary>
	/// Set by RequestBossBarUnlockAnimation and cleared by the next Refresh that finds the bar full
	/// with the boss still undefeated, so the effect plays only once per request.
	/// </summary>
	bool m_bBossBarUnlockAnimation = false;

	private float m_fProgress = 0f;
	private float m_fProgressFrom = 0;
	private float m_fProgressTo = 0;
	private float m_fProgressTimer = 0;

	public void OnAwake()
	{
		Main.BossBarScreen = this;
		Main.ClassInitialised( this );

		m_ProgressBarFill.Initialise();
		// The component starts disabled, so Update only runs during a fill started by UpdateBar.
		enabled = false;
	}

	void Update ()
	{
		m_fProgressTimer += Time.deltaTime;
		// Mathf.Lerp clamps its factor, so the bar stops at m_fProgressTo even when the timer
		// overshoots m_fBarUpdateTime on the last frame.
		m_ProgressBarFill.UpdateBar( Mathf.Lerp(m_fProgressFrom, m_fProgressTo, m_fProgressTimer/m_fBarUpdateTime));

		if (m_fProgressTimer >= m_fBarUpdateTime)
		{
			// Refresh sets the exact saved fill and the panel state. Disabling the component then
			// runs OnDisable, which stops the rising tone started in UpdateBar.
			Refresh ();
			enabled = false;
		}
	}

	void OnDisable ()
	{
		Main.AudioManager.StopSound( cAudioManager.eSound.RISING_TONE );
	}

	/** Called after character upgrade completes */
	public void UpdateBar()
	{
		Enums.eIsland currentIsland = Main.SaveDataPlayer.TitleIslandSelected;
		float fHouseViews = (float) Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( currentIsland );
		float fPropsViews = (float) Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( currentIsland );
		// Example: house level 3 and props level 2 give a fill from 4/8 = 0.5 to 5/8 = 0.625,
		// which is one level's worth of bar.
		m_fProgressFrom = ((fHouseViews+fPropsViews-1f) / 8f);
		m_fProgressTo = ( (fHouseViews+fPropsViews) / 8f );
		m_fProgressTimer = 0f;

		Main.AudioManager.TryPlaySound( cAudioManager.eSound.RISING_TONE, null, true );
		enabled = true;
	}

	public void Refresh()
	{
		m_fProgress = 0;
		
		Enums.eIsland currentIsland = Main.SaveDataPlayer.TitleIslandSelected;
		float fHouseViews = (float) Main.SaveDataPlayer.GetIslandHouseUpgradeLevel( currentIsland );
		float fPropsViews = (float) Main.SaveDataPlayer.GetIslandPropsUpgradeLevel( currentIsland );

		m_fProgress = ( (fHouseViews+fPropsViews) / 8f );
		m_ProgressBarFill.UpdateBar(m_fProgress);

		// The exact comparison works because two whole levels added together and divided by 8 give
		// exactly 1f when the sum is 8.
		if (m_fProgress == 1f)
		{
			if (Main.SaveDataPlayer.TitleIslandSelected != Enums.eIsland.BEN)
			{		
				// Handle boss bar
				if (Main.SaveDataPlayer.IsBossDefeated( currentIsland + 1 ))
				{
					m_BossProgressBar.SetActive(false);
					m_CompleteBar.SetActive(true);
					m_FullBar_FX.enabled = false;
				}
				else
				{
					m_BossProgressBar.SetActive(true);
					m_CompleteBar.SetActive(false);
					
					m_ProgressBarFill.gameObject.SetActive( false );
					m_ProgressBarFull.SetActive( true );

					m_BossImage.sprite = Main.CharacterManager.GetCharacterIcon((Enums.eCharacter)(currentIsland + 1));
					m_BossImage.SetNativeSize();
					m_BossImage.gameObject.SetActive( true );

					if (m_bBossBarUnlockAnimation)
					{
						m_Padlock.SetActive(true);
						m_FullBar_FX.enabled = true;
						m_FullBar_FX.Play();
						m_bBossBarUnlockAnimation = false;
					}
					else if (m_FullBar_FX.enabled && !m_FullBar_FX.isPlaying)
					{
						m_FullBar_FX.enabled = false;
						m_Padlock.SetActive(false);
					}
				}
			}
			else
			{
				// For island BEN a full bar shows only the complete bar, with no boss check.
				m_BossProgressBar.SetActive(false);
				m_CompleteBar.SetActive(true);
				m_FullBar_FX.enabled = false;
			}
		}
		else
		{
			m_BossProgressBar.SetActive(true);
			m_CompleteBar.SetActive(false);
			
			m_ProgressBarFill.gameObject.SetActive( true );
			m_ProgressBarFull.SetActive( false );
			m_FullBar_FX.enabled = false;

			if (Main.SaveDataPlayer.TitleIslandSelected != Enums.eIsland.BEN)
			{
				// Set the picture
				m_BossImage.sprite = Main.CharacterManager.GetCharacterIcon((Enums.eCharacter)(currentIsland + 1));
				m_BossImage.SetNativeSize();
				m_BossImage.gameObject.SetActive( true );
				m_Padlock.SetActive(true);
			}
			else
			{
				m_BossImage.gameObject.SetActive( false );
				m_Padlock.SetActive(false);
			}
		}
	}

	public void RequestBossBarUnlockAnimation()
	{
		m_bBossBarUnlockAnimation = true;
	}
}
