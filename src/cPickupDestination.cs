/*
 * Spins or sways a pickup target about its local Y axis. Each PickupKilled call adds whole turns
 * and countdown time and enters ROTATE. Update then eases the yaw back to rest along
 * m_RotationCurve, returns to IDLE, and loops a sway toward rest minus m_SwayAmount. Both phases
 * share one timer, one duration and one lerp end point. Awake needs Main.PickupManager to be
 * assigned already.
 */
using UnityEngine;
using UnityEngine.UI;

public class cPickupDestination : MonoBehaviour
{
    [HideInInspector]
    public Transform m_Transform;
    public Animation m_Animation;

    [Header("Rotation")]
    public ParticleSystem m_RotationParticles;
    public AnimationCurve m_RotationCurve;
    public float m_DurationPerPickup;
    public int m_RotationsPerPickup;
    public bool m_Rotate;

    [Header("Sway")]
    public ParticleSystem m_SwayParticles;
    public AnimationCurve m_SwayCurve;
    public float m_SwayDuration;
    public float m_SwayAmount;
    public bool m_Sway;

    float m_fStartingRotation;
    /// <summary>
    /// Far end of the lerp: the spun-up yaw in ROTATE, or rest minus m_SwayAmount in IDLE.
    /// </summary>
    float m_fCurrentRotation;
    float m_fRotation;
    float m_fDuration;
    /// <summary>
    /// Counts down in Update, while m_fDuration holds the phase length it started from, so progress
    /// is 1 - timer/duration.
    /// </summary>
    float m_fTimer;

    [Header("Misc")]
    public cPickupManager.ePickupDestination m_PickupDestination = cPickupManager.ePickupDestination.NOT_SET;

    eState m_State = eState.IDLE;

    //Use this for initialization
    void Awake()
    {
        // The manager skips duplicate destination values, so only the first object registered for
        // a value receives pickup effects.
        Main.PickupManager.RegisterPickupDestination(this);

        m_Transform = transform;

        if (m_RotationParticles != null)
        {
            m_RotationParticles.Stop();
        }

        if (m_SwayParticles != null)
        {
            m_SwayParticles.Play();
        }

        m_fStartingRotation = m_Transform.localEulerAngles.y;
        m_fCurrentRotation = m_fStartingRotation;
        m_fRotation = m_fStartingRotation;
    }

    void Update()
    {
        m_fTimer -= Time.deltaTime;

        if (m_Rotate && m_State == eState.ROTATE)
        {
            if (m_fTimer > 0.0f)
            {
                if (m_RotationsPerPickup > 0.0f)
                {
                    float fProgress = 1.0f - (m_fTimer/m_fDuration);
                    float fAnimation = m_RotationCurve.Evaluate(fProgress);
                    m_fRotation = Mathf.LerpUnclamped(m_fCurrentRotation, m_fStartingRotation, fAnimation);
                }
            }
            else
            {
                if (m_RotationParticles != null)
                {
                    m_RotationParticles.Stop();
                }

                if (m_SwayParticles != null)
                {
                    m_SwayParticles.Play();
                }

                m_State = eState.IDLE;

                m_fTimer = 0.0f;
            }
        }

        //Bobbing Side to Side
        if (m_Sway && m_State == eState.IDLE)
        {
            // A new sway cycle starts whenever the timer is used up, including on the frame a spin
            // ends and the timer is reset to 0.
            if (m_fTimer <= 0.0f)
            {
                m_fCurrentRotation = m_fStartingRotation - m_SwayAmount;
                m_fDuration = m_SwayDuration;
                m_fRotation = m_fStartingRotation;

                m_fTimer = m_fDuration;
            }
            

            float fProgress = 1.0f - (m_fTimer / m_fDuration);
            float fAnimation = m_SwayCurve.Evaluate(fProgress);
            m_fRotation = Mathf.LerpUnclamped(m_fStartingRotation, m_fCurrentRotation, fAnimation);
        }

        // With m_Rotate set but zero rotations per pickup, the state and particles still change,
        // but the yaw is left alone.
        if ((m_Rotate && m_RotationsPerPickup > 0.0f) || m_Sway)
        {
            Vector3 v3Rotation = m_Transform.localEulerAngles;
            v3Rotation.y = m_fRotation;
            m_Transform.localEulerAngles = v3Rotation;
        }
    }

    //Increases the time needed to animate the rotation
    public void PickupKilled(int nAmount)
    {
        if (m_Rotate)
        {
            //Spin
            if (m_State == eState.IDLE)
            {
                if (m_RotationParticles != null)
                {
                    m_RotationParticles.Play();
                }

                if (m_SwayParticles != null)
                {
                    m_SwayParticles.Stop();
                }

                // Drops leftover sway time, which may also be negative, so the spin lasts exactly
                // the added duration.
                m_fTimer = 0.0f;
            }
            
            // Example: 2 rotations, 0.5 s per pickup, rest 0. The yaw jumps to 720 and unwinds to
            // 0 over 0.5 s. A second kill 0.25 s in adds 720 to the current yaw and makes the
            // duration 0.75 s, so progress restarts at 0.
            if (m_RotationsPerPickup > 0.0f)
            {
                m_fRotation += m_RotationsPerPickup * 360.0f;

                Vector3 v3Rotation = m_Transform.localEulerAngles;
                v3Rotation.y = m_fRotation;
                m_Transform.localEulerAngles = v3Rotation;

                m_fCurrentRotation = m_fRotation;
            }
            
            m_fTimer += m_DurationPerPickup;
            m_fDuration = m_fTimer;
            m_State = eState.ROTATE;
        }

        if (m_Animation != null)
        {
            m_Animation.Play(PlayMode.StopAll);
            m_Animation.enabled = false;
            m_Animation.enabled = true;
        }

        // A BUILD_BAR destination also refreshes the boss bar screen.
        if (m_PickupDestination == cPickupManager.ePickupDestination.BUILD_BAR)
        {
            Main.BossBarScreen.UpdateBar();
        }
    }

    /// <summary>
    /// ROTATE while a spin is unwinding; IDLE otherwise, which is the only state in which sway
    /// runs.
    /// </summary>
    enum eState
    {
        ROTATE,
        IDLE
    }
}
