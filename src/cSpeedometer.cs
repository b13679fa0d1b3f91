/*
 * Animates a speed needle and a speed number from the player controller. The number eases toward
 * GetSpeed and is scaled for display only. The needle angle is piecewise-linear over three bands,
 * from zero to slow, slow to fast and fast to max, and is then rate-limited. A rolling window of
 * about one second of changes in m_fSpeed triggers a wiggle animation on sharp drops. Reaching
 * maximum speed starts fire and shake effects, which stop when speed falls below max or the screen
 * starts transitioning out. OnAwake must run before OnEnable, because OnEnable reads m_Player.
 */
using TMPro;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cSpeedometer : MonoBehaviour, IAwake
{
    /// <summary>
    /// One frame's change in the underlying speed, together with that frame's delta time.
    /// </summary>
    private struct sFrameSpeedChange
    {
        public float fSpeedChange;
        public float fDelta;
    }

    /// <summary>
    /// The zero-speed angle is larger than the max-speed angle, so the needle's z angle decreases
    /// as speed rises.
    /// </summary>
    public float m_MinAngle = 24.0f; // Angle for displaying 0 speed.
    public float m_MaxAngle = -24.0f; // Angle for maximum speed.

    public TextMeshProUGUI m_Speed;
    public Transform m_Arrow;

    // Copied from cPlayerController.
    float m_SlowSpeed;
    /// <summary>
    /// OnAwake fills these with the raw tweakable values. OnEnable replaces them with those values
    /// multiplied by the player's maximum speed.
    /// </summary>
    float m_FastSpeed;
    float m_MaxSpeed;

    public float m_ArrowSpeed = 192.0f; // Speed arrow spins, in degrees per second.
    public float m_NumberSpeed = 140.0f; // Speed in km/h that the speed advances, in speed per second.

    cPlayerController m_Player;
    /// <summary>
    /// The needle angles at the slow and fast thresholds, lerped between the min and max angles by
    /// tweakable ratios. Example: a ratio of 0.5 gives 0 degrees.
    /// </summary>
    float m_SlowAngle;
    float m_FastAngle;

    float m_PreviousSpeed;
    float m_PreviousUnderlyingSpeed;
    float m_PreviousAngle;
    /// <summary>
    /// Scales only the shown number. The needle bands use the unscaled speed.
    /// </summary>
    float m_FakeSpeedFactor = 1.0f;
    bool m_bFireFXActive;
    public Animation m_Animation;
    public Animation m_ShakeAnimation;
    /// <summary>
    /// Random.value lies in [0,1], so at max speed the needle jitters up to 2 degrees beyond
    /// m_MaxAngle.
    /// </summary>
    float m_TrembleIntensity = -2.0f;

    /// <summary>
    /// Together with the two running totals, holds about the last second of per-frame speed
    /// changes.
    /// </summary>
    private Queue<sFrameSpeedChange> m_FrameSpeedChanges = new Queue<sFrameSpeedChange>();
    private float m_fFrameSpeedChangesTotalTime;
    private float m_fFrameSpeedChangesTotalSpeed;
    /// <summary>
    /// A wiggle starts when the summed change over the window falls below this value.
    /// </summary>
    public float m_fNegativeWiggleThreshold = -1.0f;
    private bool m_bNegativeWigglePlaying;

    public void OnAwake()
    {
        m_Player = Main.RaceManager.m_PlayerController;
        m_SlowAngle = Mathf.Lerp(m_MinAngle, m_MaxAngle, Main.TweakablesManager.m_SlowRatio);
        m_FastAngle = Mathf.Lerp(m_MinAngle, m_MaxAngle, Main.TweakablesManager.m_FastRatio);
        m_SlowSpeed = Main.TweakablesManager.m_SlowSpeed;
        m_FastSpeed = Main.TweakablesManager.m_FastSpeed;
        m_MaxSpeed = Main.TweakablesManager.m_MaxSpeed;
        m_FakeSpeedFactor = Main.TweakablesManager.m_FakeSpeedFactor;
    }

    /// <summary>
    /// Rescales the thresholds on every enable to follow the current GetMaximumSpeed. Example: a
    /// slow tweakable of 0.4 and a maximum of 50 give a slow speed of 20. It also resets any
    /// wiggle.
    /// </summary>
    void OnEnable()
    {
        float maxSpeed = m_Player.GetMaximumSpeed();
        m_SlowSpeed = Main.TweakablesManager.m_SlowSpeed * maxSpeed;
        m_FastSpeed = Main.TweakablesManager.m_FastSpeed * maxSpeed;
        m_MaxSpeed = Main.TweakablesManager.m_MaxSpeed * maxSpeed;

        m_ShakeAnimation.Play("UI_SpeedometerWiggleReset");
        m_bNegativeWigglePlaying = false;
    }

    void Update()
    {
        float playerSpeed = m_Player.GetSpeed();
        float effectiveSpeed = m_Player.m_fSpeed;

        float dt = Time.deltaTime;
        // Example: with m_NumberSpeed 140 and a frame time of 0.02 s, the number moves at most 2.8
        // per frame.
        float speed = Mathf.MoveTowards(m_PreviousSpeed, playerSpeed, m_NumberSpeed * dt);
        m_Speed.SetText("{0}", (int)(speed * m_FakeSpeedFactor));

        // Keep track of changes in the last second to catch negative spikes
        sFrameSpeedChange newFrameSpeedChange = new sFrameSpeedChange(); // Initialised to avoid warning but not used.
        // Old entries are dropped before the new one is added, and dropping stops once the total
        // is at most 1 s. The dequeued struct is reused, and both of its fields are overwritten
        // below.
        while(m_fFrameSpeedChangesTotalTime > 1.0f)
        {
            newFrameSpeedChange = m_FrameSpeedChanges.Dequeue();
            m_fFrameSpeedChangesTotalTime -= newFrameSpeedChange.fDelta;
            m_fFrameSpeedChangesTotalSpeed -= newFrameSpeedChange.fSpeedChange;
        }
        newFrameSpeedChange.fDelta = dt;
        // Uses m_fSpeed rather than GetSpeed, so the wiggle follows the underlying speed.
        newFrameSpeedChange.fSpeedChange = effectiveSpeed - m_PreviousUnderlyingSpeed;
        m_fFrameSpeedChangesTotalTime += newFrameSpeedChange.fDelta;
        m_fFrameSpeedChangesTotalSpeed += newFrameSpeedChange.fSpeedChange;
        m_FrameSpeedChanges.Enqueue(newFrameSpeedChange);

        m_PreviousSpeed = speed;
        m_PreviousUnderlyingSpeed = effectiveSpeed;

        float angle;
        // Bands are chosen from the raw playerSpeed rather than the eased number, and the needle
        // is smoothed later by MoveTowardsAngle.
        if (playerSpeed < m_SlowSpeed)
        {
            float ratio = Mathf.InverseLerp(0.0f, m_SlowSpeed, playerSpeed);
            angle = Mathf.Lerp(m_MinAngle, m_SlowAngle, ratio);

            if(m_bFireFXActive)
            {
                TurnOffEffects();
            }

            // A wiggle is only triggered in the two lower bands, never while invincible or after
            // the finish line, and never while one is already playing.
            if(m_fFrameSpeedChangesTotalSpeed < m_fNegativeWiggleThreshold && !m_bNegativeWigglePlaying && !Main.RaceManager.m_PlayerController.IsInvinsible() && !Main.RaceManager.m_PlayerController.m_bCrossedFinishLine)
            {
                m_ShakeAnimation.Play("UI_SpeedometerWiggle");
                m_bNegativeWigglePlaying = true;
            }
        }
        else if (playerSpeed < m_FastSpeed)
        {
            float ratio = Mathf.InverseLerp(m_SlowSpeed, m_FastSpeed, playerSpeed);
            angle = Mathf.Lerp(m_SlowAngle, m_FastAngle, ratio);

            if(m_bFireFXActive)
            {
                TurnOffEffects();
            }

            if(m_fFrameSpeedChangesTotalSpeed < m_fNegativeWiggleThreshold && !m_bNegativeWigglePlaying && !Main.RaceManager.m_PlayerController.IsInvinsible() && !Main.RaceManager.m_PlayerController.m_bCrossedFinishLine)
            {
                m_ShakeAnimation.Play("UI_SpeedometerWiggle");
                m_bNegativeWigglePlaying = true;
            }
        }
        else if(playerSpeed < m_MaxSpeed)
        {
            float ratio = Mathf.InverseLerp(m_FastSpeed, m_MaxSpeed, playerSpeed);
            angle = Mathf.Lerp(m_FastAngle, m_MaxAngle, ratio);

            if(m_bFireFXActive)
            {
                TurnOffEffects();
            }

        }
        else
        {
            // At or above m_MaxSpeed. The effects start only once, on the frame the flag turns on.
            angle = m_MaxAngle + UnityEngine.Random.value * m_TrembleIntensity;

            if(!m_bFireFXActive)
            {
                m_bFireFXActive = true;
                m_Animation.Play("SpeedoEffectsStart");
                m_ShakeAnimation.Play("Speedometer_Shake");
            }
        }

        // Turns at most m_ArrowSpeed degrees per second toward the target, along the shorter way
        // around.
        angle = Mathf.MoveTowardsAngle(m_PreviousAngle, angle, m_ArrowSpeed * Time.deltaTime);
        m_Arrow.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
        m_PreviousAngle = angle;
    }

    private void TurnOffEffects()
    {
        m_Animation.Play("SpeedoEffectsStop");
        m_ShakeAnimation.Stop("Speedometer_Shake");
        m_bFireFXActive = false;
    }

    /// <summary>
    /// Clears the flag so another wiggle can start.
    /// </summary>
    public void WiggleAnimationComplete()
    {
        m_bNegativeWigglePlaying = false;
    }

    /// <summary>
    /// Resets a playing wiggle and stops the fire effects, so neither carries over past the
    /// transition.
    /// </summary>
    public void ScreenTransitionOutStarted()
    {
        if(m_bNegativeWigglePlaying)
        {
            m_ShakeAnimation.Play("UI_SpeedometerWiggleReset");
            WiggleAnimationComplete();
        }
        if(m_bFireFXActive)
        {
            TurnOffEffects();
        }
    }
}
