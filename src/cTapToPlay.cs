/*
 * Starts the level when the player taps an empty part of the title screen. Once a delay after
 * enabling has passed, Update polls input through InputTriggered. A tap counts only when no more
 * pages are open than m_Pages lists, it misses every active button on those pages, and the press
 * start is outside the top and bottom sixteenths of the screen. Only a TITLE_SCREEN entry in
 * m_Pages leads to StartState(LEVEL_STARTING).
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class cTapToPlay : UnityEngine.MonoBehaviour 
{
    /// <summary>
    /// Collected once, on the first TappedToPlay call that gets past the page-count check, and
    /// never rebuilt.
    /// </summary>
    private List<RectTransform> m_Buttons;
    public cPage.ePage[] m_Pages;

    Vector2 m_InputStart;

    /// <summary>
    /// Counted down with unscaled time, so the delay also passes while the time scale is zero.
    /// </summary>
    public float m_fInputDelayTime;
    private float m_fDelayTimer;

    private int m_nPageCount;

    void OnEnable()
    {
        m_fDelayTimer = m_fInputDelayTime;
        m_nPageCount = m_Pages.Length;
    }

	void Update ()
	{
        if (Main.UIManager.IsTransitioning())
            return;

        if (InputTriggered())
        {
            // Each TITLE_SCREEN entry in m_Pages calls StartState once.
            for (int i = 0; i < m_nPageCount; i++)
            {
                cPage.ePage page = m_Pages[i];
                if (page == cPage.ePage.TITLE_SCREEN)
                {
                    Main.GameManager.StartState(cGameManager.eState.LEVEL_STARTING);
                }
            }
        }

	}

    public bool TappedToPlay(Vector2 inputPos)
    {
        // Any page open beyond those in m_Pages, such as a popup, blocks the tap.
        int activePageCount = Main.UIManager.GetActivePageCount();
        if (activePageCount > m_nPageCount)
            return false;

        if (m_Buttons == null)
        {
            // First pass - get all buttons
            m_Buttons = new List<RectTransform>();
            bool bFoundNoButtons = true;

            for (int i = 0; i < m_nPageCount; i++)
            {
                cPage usedPage = Main.UIManager.TryGetPage(m_Pages[i]);
                if (usedPage)
                {
                    usedPage.GetButtonsRectTransforms(ref m_Buttons);
                    if (m_Buttons.Count > 0)
                        bFoundNoButtons = false;
                }
                else
                    Debug.LogError("Page not found -> " + m_Pages[i], gameObject);
            }

            // When no listed page had buttons, the first call returns true without the margin
            // check. Later calls find an empty list and do apply the margin check.
            if (bFoundNoButtons)
            {
                return true;
            }
        }

        for (int i = 0, arrayPos = m_Buttons.Count; i < arrayPos; ++i)
        {
            if (m_Buttons[i] == null)
            {
                continue;
            }
            if (!m_Buttons[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            if (RectTransformUtility.RectangleContainsScreenPoint(m_Buttons[i], inputPos, Main.UIManager.m_UICamera))
            {
                return false;
            }
        }

        // Tested against m_InputStart, not inputPos. Example: with a height of 1920 the margin is
        // 120, so a start y below 120 or at 1800 or above is rejected.
        int marginHeight = Screen.height / 16;
        if (m_InputStart.y < marginHeight || Screen.height - m_InputStart.y <= marginHeight)
        {
            return false;
        }
        return true;
    }


    bool InputTriggered()
    {
        // Returns false until the delay set in OnEnable has run out.
        if (m_fDelayTimer > 0.0f)
        {
            m_fDelayTimer -= Time.unscaledDeltaTime;
            if (m_fDelayTimer > 0.0f)
                return false;
        }

        Vector2 curMousePos = new Vector2();

        // A tap to start is not a tap that's on a button and it can't
        // be on the 1/16th of the screen near top and bottom of screen.
        Main.InputManager.IsPressed(ref m_InputStart, true);

        if (Main.InputManager.IsPressed(ref curMousePos, false))
        {
            return TappedToPlay(curMousePos);
        }
        return false;
    }
}
