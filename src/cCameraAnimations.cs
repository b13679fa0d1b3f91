/*
 * Plays four named title transition clips on the legacy Animation component of the same object,
 * enabling the component before each play; AnimationComplete disables it again until the next
 * play.
 */
using UnityEngine;

public class cCameraAnimations : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake, so the play methods need an Animation on this object.
    /// </summary>
    private Animation m_Animation;

    private void Awake()
    {
        m_Animation = GetComponent<Animation>();
    }

    public void PlayTitleTransitionLeftIn()
    {
        m_Animation.enabled = true;
        m_Animation.Play("TitleTransitionLeftIn");
    }

    public void PlayTitleTransitionLeftOut()
    {
        m_Animation.enabled = true;
        m_Animation.Play("TitleTransitionLeftOut");
    }

    public void PlayTitleTransitionRightIn()
    {
        m_Animation.enabled = true;
        m_Animation.Play("TitleTransitionRightIn");
    }

    public void PlayTitleTransitionRightOut()
    {
        m_Animation.enabled = true;
        m_Animation.Play("TitleTransitionRightOut");
    }

    public void AnimationComplete()
    {
        m_Animation.enabled = false;
    }
}
