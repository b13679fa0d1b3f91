/*
 * Runs one racer's ride on a bumper. Play stores the racer, restarts the Animation component and
 * returns the first child as the point to follow. OnAnimationComplete releases the racer with the
 * parent bumper's exit values and clears the parent's occupied flag.
 */
using UnityEngine;

public class cPinballBumperAnimation : MonoBehaviour
{
	private Animation m_Animation;
	private Transform m_PlayerTarget;
	private cPlayerController m_Player;

	private cPinballBumper m_PinballBumper;

	private void Awake()
	{
		m_Animation = GetComponent<Animation>();
		m_PlayerTarget = transform.GetChild(0);

		m_PinballBumper = transform.parent.GetComponent<cPinballBumper>();

		Despawn();
	}

	public Transform Play(cPlayerController player)
	{
		m_Player = player;

		m_Animation.Stop();
		// Stopping the animation and toggling the component reset it before Play, so each use
		// starts the ride from the beginning.
		m_Animation.enabled = false;
		m_Animation.enabled = true;
		m_Animation.Play();

		return m_PlayerTarget;
	}

	public void OnAnimationComplete()
	{
		// Needs a prior Play, since m_Player is assigned only there and is cleared just below.
		m_Player.UnattachFromPinballBumper(m_PinballBumper.m_ExitSpeedBoost, m_PinballBumper.m_ExitJumpSpeed);

		m_Player = null;
		m_PinballBumper.UnattachPlayer(this);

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
