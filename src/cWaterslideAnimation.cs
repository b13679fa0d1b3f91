/*
 * Plays one rider's waterslide animation and holds the link between that rider and the slide.
 * OnAnimationComplete breaks the link on both the player controller and the parent cWaterslide.
 * Awake reads the clip name, takes the first child as the follow target and finds the waterslide
 * on the parent.
 */
using UnityEngine;

public class cWaterslideAnimation : MonoBehaviour
{
	private Animation m_Animation;
	private string m_AnimationName;

	private Transform m_PlayerTarget;
	private cPlayerController m_Player;

	private cWaterslide m_Waterslide;

	private void Awake()
	{
		m_Animation = GetComponent<Animation>();
		m_AnimationName = m_Animation.clip.name;

		m_PlayerTarget = transform.GetChild(0);
		m_Waterslide = transform.parent.GetComponent<cWaterslide>();

		Despawn();
	}

	public Transform Play(cPlayerController player, float fTimeToCover1stUnit)
	{
		m_Player = player;

		m_Animation.Stop();
		m_Animation.enabled = false;

		// Speed works out to rider speed times the first-unit time: a speed of 6 with 0.283 s
		// plays the clip at about 1.7x.
		m_Animation[m_AnimationName].speed = player.GetSpeedForWaterslide() / (1.0f / fTimeToCover1stUnit);

		m_Animation.enabled = true;
		m_Animation.Play();

		return m_PlayerTarget;
	}

	public void OnAnimationComplete()
	{
		m_Player.UnattachFromWaterslide();
		m_Player = null;

		m_Waterslide.UnattachPlayer(this);

		m_Animation.Stop();
		m_Animation.enabled = false;
	}

	public void Spawn()
	{
		m_Animation.Stop();
		m_Animation.enabled = false;
	}

	public void Despawn()
	{
		m_Animation.Stop();
		m_Animation.enabled = false;
	}
}
