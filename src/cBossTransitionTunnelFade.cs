/*
 * Hands its tunnel fade renderer to the track manager on every enable.
 */
using UnityEngine;

public class cBossTransitionTunnelFade : MonoBehaviour
{
    public MeshRenderer m_TunnelFade;

    void OnEnable()
    {
        Main.TrackManager.SetBossTransitionTunnelFadeRenderer(m_TunnelFade);
    }
}
