/*
 * Controls a submarine prop that starts hidden: Awake collects its particle-system children, turns
 * them off and deactivates the object. Open shows it with all effects on. Close turns the effects
 * off and triggers the close animation, unless the race is completing or finished, in which case
 * ForceClose hides everything at once. SubmarineCloseAnimationComplete, when called at the end of
 * that animation, hides the object only if it has not been reopened in the meantime.
 */
using UnityEngine;

public class cSubmarine : MonoBehaviour
{
    private readonly int ANIM_SUBMARINECLOSE = Animator.StringToHash("SubmarineClose");

    private Animator m_SubmarineAnimator;
    GameObject[] m_Effects;
    int m_nEffectsLength;
    /// <summary>
    /// Makes repeated Close and ForceClose calls do nothing, and tells the completion callback
    /// whether the submarine was reopened.
    /// </summary>
    bool m_bSubmarineOpen;

    private void Awake()
    {
        m_SubmarineAnimator = GetComponent<Animator>();
        ParticleSystem[] effects = GetComponentsInChildren<ParticleSystem>();
        m_nEffectsLength = effects.Length;
        m_Effects = new GameObject[m_nEffectsLength];
        for (int i = 0; i < m_nEffectsLength; ++i)
        {
            m_Effects[i] = effects[i].gameObject;
            m_Effects[i].SetActive(false);
        }
        gameObject.SetActive(false);
    }

    public void Open()
    {
        m_bSubmarineOpen = true;

        gameObject.SetActive(true);
        for (int i = 0; i < m_nEffectsLength; ++i)
        {
            m_Effects[i].SetActive(true);
        }
    }

    public void Close()
    {
        if (m_bSubmarineOpen)
        {
            if (Main.RaceManager.m_RaceState == cRaceManager.eRaceStates.COMPLETING
                || Main.RaceManager.m_RaceState == cRaceManager.eRaceStates.FINISHED)
            {
                ForceClose();
                return;
            }

            m_bSubmarineOpen = false;
            m_SubmarineAnimator.SetTrigger(ANIM_SUBMARINECLOSE);
            for (int i = 0; i < m_nEffectsLength; ++i)
            {
                m_Effects[i].SetActive(false);
            }
        }
    }

    public void ForceClose()
    {
        if (m_bSubmarineOpen)
        {
            m_bSubmarineOpen = false;
            for (int i = 0; i < m_nEffectsLength; ++i)
            {
                m_Effects[i].SetActive(false);
            }
            gameObject.SetActive(false);
        }
    }

    public void SubmarineCloseAnimationComplete()
    {
        if (!m_bSubmarineOpen)
        {
            gameObject.SetActive(false);
        }
    }
}
