/*
 * Coordinates a bumper that can carry the player and up to two AI racers at once, each on its own
 * animation. AttachPlayer picks the animation by the racer's AI slot, marks that slot occupied and
 * returns the animation's carry transform. The animation reports back through UnattachPlayer when
 * it finishes, which clears the slot's flag.
 */
using UnityEngine;

public class cPinballBumper : MonoBehaviour
{
	public cPinballBumperAnimation m_PlayerPinballBumperAnimation;
	public cPinballBumperAnimation m_AI1PinballBumperAnimation;
	public cPinballBumperAnimation m_AI2PinballBumperAnimation;

	public bool m_bOnPinballBumper_Player;
	public bool m_bOnPinballBumper_AI1;
	public bool m_bOnPinballBumper_AI2;

	/// <summary>
	/// Both values are handed to the racer on release, as the exit speed boost and the jump speed.
	/// </summary>
	public float m_ExitSpeedBoost = 6f;
	public float m_ExitJumpSpeed = 18f;

	/// <summary>
	/// Any racer whose slot is neither AI_1 nor AI_2 uses the player animation.
	/// </summary>
	public Transform AttachPlayer(cPlayerController player)
	{
		if (player.m_AIPlayer == Enums.eAIPlayers.AI_1)
		{
			m_bOnPinballBumper_AI1 = true;
			return m_AI1PinballBumperAnimation.Play(player);
		}
		else if (player.m_AIPlayer == Enums.eAIPlayers.AI_2)
		{
			m_bOnPinballBumper_AI2 = true;
			return m_AI2PinballBumperAnimation.Play(player);
		}
		else
		{
			m_bOnPinballBumper_Player = true;
			return m_PlayerPinballBumperAnimation.Play(player);
		}
	}

	public void UnattachPlayer(cPinballBumperAnimation animation)
	{
		// Matches by reference; an animation that is not one of this bumper's three changes
		// nothing.
		if (animation == m_PlayerPinballBumperAnimation)
		{
			m_bOnPinballBumper_Player = false;
		}
		else if (animation == m_AI1PinballBumperAnimation)
		{
			m_bOnPinballBumper_AI1 = false;
		}
		else if (animation == m_AI2PinballBumperAnimation)
		{
			m_bOnPinballBumper_AI2 = false;
		}
	}

	public void Spawn()
	{
		m_PlayerPinballBumperAnimation.Spawn();
		m_AI1PinballBumperAnimation.Spawn();
		m_AI2PinballBumperAnimation.Spawn();
	}

	public void Despawn()
	{
		// Racers still riding at despawn are released through OnAnimationComplete first, so they
		// get the exit boost and jump and their flags clear before the animations stop.
		if (m_bOnPinballBumper_Player)
		{ m_PlayerPinballBumperAnimation.OnAnimationComplete(); }
		if (m_bOnPinballBumper_AI1)
		{ m_AI1PinballBumperAnimation.OnAnimationComplete(); }
		if (m_bOnPinballBumper_AI2)
		{ m_AI2PinballBumperAnimation.OnAnimationComplete(); }

		m_PlayerPinballBumperAnimation.Despawn();
		m_AI1PinballBumperAnimation.Despawn();
		m_AI2PinballBumperAnimation.Despawn();
	}
}
