/*
 * Tracks one waterslide with three ride animations: one for the player and one for each of two AI
 * racers. AttachPlayer picks the animation by the racer's AI slot, marks that slot as riding and
 * starts the animation, returning the transform the racer follows. UnattachPlayer clears the flag
 * for whichever animation finished. Despawn completes any ride still in progress before stopping
 * all three animations, so riders are released when the slide is removed.
 */
using UnityEngine;

public class cWaterslide : MonoBehaviour
{
	public cWaterslideAnimation m_PlayerWaterslideAnimation;
	public cWaterslideAnimation m_AI1WaterslideAnimation;
    public cWaterslideAnimation m_AI2WaterslideAnimation;

    public bool m_bOnWaterslide_Player;
	public bool m_bOnWaterslide_AI1;
    public bool m_bOnWaterslide_AI2;

    public int m_nFrameCountToFirstUnit = 17;
	public int m_nSampleRate = 60;
	
	/// <summary>
	/// Any slot other than AI_1 or AI_2 uses the player animation. The second argument is the time
	/// to cover the first unit: 17 frames at 60 samples per second is about 0.283 s.
	/// </summary>
	public Transform AttachPlayer(cPlayerController player)
	{
		if (player.m_AIPlayer == Enums.eAIPlayers.AI_1)
		{
			m_bOnWaterslide_AI1 = true;
			return m_AI1WaterslideAnimation.Play(player, ((float)m_nFrameCountToFirstUnit) / ((float)m_nSampleRate));
		}
        else if (player.m_AIPlayer == Enums.eAIPlayers.AI_2)
        {
            m_bOnWaterslide_AI2 = true;
            return m_AI2WaterslideAnimation.Play(player, ((float)m_nFrameCountToFirstUnit) / ((float)m_nSampleRate));
        }
        else
		{
			m_bOnWaterslide_Player = true;
			return m_PlayerWaterslideAnimation.Play(player, ((float)m_nFrameCountToFirstUnit) / ((float)m_nSampleRate));
		}
	}

	public void UnattachPlayer(cWaterslideAnimation animation)
	{
		if (animation == m_PlayerWaterslideAnimation)
		{
			m_bOnWaterslide_Player = false;
		}
		else if (animation == m_AI1WaterslideAnimation)
		{
			m_bOnWaterslide_AI1 = false;
		}
        else if (animation == m_AI2WaterslideAnimation)
        {
            m_bOnWaterslide_AI2 = false;
        }
    }

	public void Spawn()
	{
		m_PlayerWaterslideAnimation.Spawn();
        m_AI1WaterslideAnimation.Spawn();
        m_AI2WaterslideAnimation.Spawn();
    }

	public void Despawn()
	{
		if (m_bOnWaterslide_Player)
		{
			m_PlayerWaterslideAnimation.OnAnimationComplete();
		}
		if (m_bOnWaterslide_AI1)
		{
			m_AI1WaterslideAnimation.OnAnimationComplete();
		}
        if (m_bOnWaterslide_AI2)
        {
            m_AI2WaterslideAnimation.OnAnimationComplete();
        }

        m_PlayerWaterslideAnimation.Despawn();
        m_AI1WaterslideAnimation.Despawn();
        m_AI2WaterslideAnimation.Despawn();
    }
}
