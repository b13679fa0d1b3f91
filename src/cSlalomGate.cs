/*
 * Shows a pooled glow effect on a slalom gate. ShowGlow pops a SLALOM_GATE_GLOW effect, parents it
 * at the gate's origin and plays it. Update returns the effect to the pool once it is no longer
 * alive, and OnEnable clears any effect left from before. HideGlow only stops playback and keeps
 * the effect held until StopGlow pushes it back.
 */
using UnityEngine;

public class cSlalomGate : MonoBehaviour
{
    [HideInInspector]
    public int m_nGatesInSlalomRun;

    private cEffect m_GlowEffect;

    private void OnEnable()
    {
        StopGlow();
    }

    private void Update()
    {
        if (m_GlowEffect != null && !m_GlowEffect.IsAlive())
        {
            StopGlow();
        }
    }

    public void ShowGlow()
    {
        // Stops the old glow and returns it to the pool before a new one is taken.
        HideGlow();
        StopGlow();

        m_GlowEffect = Main.EffectsManager.Pop(eEffectsType.SLALOM_GATE_GLOW);
        m_GlowEffect.m_Transform.SetParent(transform);
        m_GlowEffect.m_Transform.localPosition = Vector3.zero;
        m_GlowEffect.m_Transform.localEulerAngles = Vector3.zero;
        m_GlowEffect.Play();
    }

    public void StopGlow()
    {
        if (m_GlowEffect != null)
        {
            Main.EffectsManager.Push(m_GlowEffect);
            m_GlowEffect = null;
        }
    }

    public void HideGlow()
    {
        if (m_GlowEffect != null)
        {
            m_GlowEffect.Stop();
        }
    }
}
