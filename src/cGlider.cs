/*
 * Shows and hides a glider and its particle effects. Awake collects the child particle objects and
 * hides everything, Open shows them, and Close either plays a close animation or, once the race is
 * completing or finished, hides everything at once. The open flag stops a close-animation callback
 * from hiding a glider that was reopened in the meantime.
 */
using UnityEngine;

public class cGlider : MonoBehaviour
{
    private Animator m_GliderAnimator;
    private GameObject[] m_Effects;
    private int m_nEffectsLength;

    private bool m_bGliderOpen;

    private readonly int ANIM_GLIDERCLOSE = Animator.StringToHash("GliderClose");

    private void Awake()
    {
        m_GliderAnimator = GetComponent<Animator>();
        
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        m_nEffectsLength = systems.Length;
        m_Effects = new GameObject[m_nEffectsLength];

        for (int i = 0; i < m_nEffectsLength; i++)
        {
            m_Effects[i] = systems[i].gameObject;
            m_Effects[i].SetActive(false);
        }

        // Starts hidden; Open is the only method that activates it.
        gameObject.SetActive(false);
    }

    public void Open()
    {
        m_bGliderOpen = true;
        gameObject.SetActive(true);
        for (int i = 0; i < m_nEffectsLength; i++)
        {
            m_Effects[i].SetActive(true);
        }
    }

    public void Close()
    {
        if (m_bGliderOpen)
        {
            // Near the end of the race the animation is skipped and the glider is hidden at once.
            if (Main.RaceManager.m_RaceState == cRaceManager.eRaceStates.COMPLETING
                || Main.RaceManager.m_RaceState == cRaceManager.eRaceStates.FINISHED)
            {
                ForceClose();
                return;
            }

            m_bGliderOpen = false;
            // Particles turn off at once, while the object itself stays visible until
            // GliderCloseAnimationComplete runs.
            m_GliderAnimator.SetTrigger(ANIM_GLIDERCLOSE);
            for (int i = 0; i < m_nEffectsLength; i++)
            {
                m_Effects[i].SetActive(false);
            }
        }
    }

    public void ForceClose()
    {
        if (m_bGliderOpen)
        {
            m_bGliderOpen = false;

            for (int i = 0; i < m_nEffectsLength; i++)
            {
                m_Effects[i].SetActive(false);
            }

            gameObject.SetActive(false);
        }
    }

    public void GliderCloseAnimationComplete()
    {
        // If Open ran after Close, the flag is true again and the glider stays visible.
        if (!m_bGliderOpen)
        {
            gameObject.SetActive(false);
        }
    }
}
