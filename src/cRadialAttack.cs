/*
 * Drives a radial attack that sits under a player. SetActive(true) shows the object, takes a
 * RADIAL_ATTACK effect from the effects pool, parents it here and applies the collider scale curve
 * at time zero. Each frame, Update advances the timer and scales the collider evenly from the
 * curve. Once the effect is no longer alive, Update asks the race manager to stop this player's
 * attack. SetActive(false) hides the object and returns the effect to the pool.
 */
using UnityEngine;

public class cRadialAttack : MonoBehaviour
{
    public Transform m_Collider;
    public AnimationCurve m_ScaleAnimation;

    [HideInInspector]
    public cPlayerController m_Player;

    private cEffect m_Effect;
    private float m_fTimer;

    private void Awake()
    {
        m_Player = GetComponentInParent<cPlayerController>();
    }
    
    private void Update()
    {
        if (m_Effect != null)
        {
            if (!m_Effect.IsAlive())
            {
                Main.RaceManager.StopRadialAttack(m_Player.m_AIPlayer);
            }

            m_fTimer += Time.deltaTime;
            float fScale = m_ScaleAnimation.Evaluate(m_fTimer);
            m_Collider.localScale = new Vector3(fScale, fScale, fScale);
        }
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
    
    public void SetActive(bool active)
    {
        if (active)
        {
            gameObject.SetActive(true);

            m_Effect = Main.EffectsManager.Pop(eEffectsType.RADIAL_ATTACK);
            m_Effect.m_Transform.SetParent(transform);
            m_Effect.m_Transform.localPosition = Vector3.zero;
            m_Effect.m_Transform.localEulerAngles = Vector3.zero;
            m_Effect.Play();

            // Resetting the timer and evaluating the curve here makes the collider start at the
            // curve's first value before any Update runs.
            m_fTimer = 0.0f;
            float fScale = m_ScaleAnimation.Evaluate(m_fTimer);
            m_Collider.localScale = new Vector3(fScale, fScale, fScale);
        }
        else
        {
            gameObject.SetActive(false);

            if (m_Effect != null)
            {
                Main.EffectsManager.Push(m_Effect);
                m_Effect = null;
            }
        }
    }
}
