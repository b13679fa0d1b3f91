/*
 * Holds a tag given at launch until it is read, and passes any later tag straight to
 * OnDeepLinkReceived subscribers.
 */
using UnityEngine;
using System;

public class cDeepLinkManager : MonoBehaviour
{
    /// <summary>
    /// The empty default handler lets SetDeepLinkTag invoke this with no null check when nothing
    /// has subscribed.
    /// </summary>
    public static Action<string> OnDeepLinkReceived = data => { };

    private string m_DeepLinkLaunchTag = string.Empty;

    private void Awake()
    {
        Main.DeepLinkManager = this;
        Main.ClassInitialised(this);
    }

    public void SetDeepLinkTag(string strTag, bool bOnLaunch)
    {
        if (bOnLaunch)
        {
            m_DeepLinkLaunchTag = strTag;
        }
        else
        {
            OnDeepLinkReceived(strTag);
        }
    }

    /// <summary>
    /// By default the launch tag is read only once; passing false returns it without clearing it.
    /// </summary>
    public string GetDeepLinkTag(bool bClearTag = true)
    {
        string strDeepLinkTag = m_DeepLinkLaunchTag;

        if (bClearTag)
            m_DeepLinkLaunchTag = string.Empty;

        return strDeepLinkTag;
    }

    public void ResetDeepLinkTag()
    {
        m_DeepLinkLaunchTag = string.Empty;
    }
}
