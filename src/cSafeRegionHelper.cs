/*
 * Resizes or shifts a RectTransform so it keeps clear of the screen insets that Main.UIManager
 * reports: safe-region and banner amounts for top and bottom, plus left and right borders. Awake
 * derives each edge's border from the rect's size and anchored position, and subtracts the enabled
 * insets. LateUpdate recomputes the insets every frame. When the insets or the rect's size change,
 * it resizes the rect in the stretch modes. When the insets or the rect's position change, it
 * moves the rect, first undoing the offset it applied last time. The cached size and position let
 * it tell its own writes apart from changes made elsewhere.
 */
using UnityEngine;

public class cSafeRegionHelper : MonoBehaviour
{
    /// <summary>
    /// LateUpdate relies on this order: values before TOP resize the rect and re-centre it, while
    /// TOP and later only shift it toward one edge.
    /// </summary>
    public enum eHelperType
    {
        ALL,
        TOP_AND_BOTTOM,
        LEFT_AND_RIGHT,
        TOP,
        BOTTOM,
        LEFT,
        RIGHT
    }

    [System.Flags]
    public enum eHelperRespectInputs
    {
        SAFE_REGION = 1,
        BANNER_ADS = 1 << 1
    }

    [System.Flags]
    public enum eHelperRespectType
    {
        TOP = 1,
        BOTTOM = 1 << 1,
        LEFT = 1 << 2,
        RIGHT = 1 << 3
    }

    public eHelperType m_HelperType = eHelperType.ALL;

    [EnumFlag(4)]
    public eHelperRespectType m_RespectEdges = eHelperRespectType.TOP | eHelperRespectType.BOTTOM | eHelperRespectType.LEFT | eHelperRespectType.RIGHT;

    [EnumFlag(2)]
    public eHelperRespectInputs m_RespectInputs = eHelperRespectInputs.SAFE_REGION | eHelperRespectInputs.BANNER_ADS;

    /// <summary>
    /// Set only in Awake, these act as the fixed baseline for every later border computation.
    /// </summary>
    private float m_fOrigTopBorder;
    private float m_fOrigBottomBorder;
    private float m_fOrigLeftBorder;
    private float m_fOrigRightBorder;
    
    /// <summary>
    /// Equal to the baseline minus the current inset. Summing opposite pairs gives the new size.
    /// </summary>
    private float m_fTopBorder;
    private float m_fBottomBorder;
    private float m_fLeftBorder;
    private float m_fRightBorder;

    /// <summary>
    /// Insets last applied. They start at 0 and are compared each frame to detect a change.
    /// </summary>
    private float m_fCurrSafeTop;
    private float m_fCurrSafeBottom;
    private float m_fCurrSafeLeft;
    private float m_fCurrSafeRight;

    /// <summary>
    /// Snapshot of the rect after this component's last write. A mismatch means another script
    /// changed the rect.
    /// </summary>
    private float m_fSizeDeltaX;
    private float m_fAnchorPosX;
    private float m_fSizeDeltaY;
    private float m_fAnchorPosY;
    
    /// <summary>
    /// Offset currently included in anchoredPosition. It is added back before the new one is
    /// applied, so shifts do not build up from frame to frame.
    /// </summary>
    private float m_fAppliedPosDeltaX;
    private float m_fAppliedPosDeltaY;

    private RectTransform m_FrameRect;

    private cUIManager m_UIManager;

    ////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        // Without a RectTransform nothing is initialised, and LateUpdate does nothing because
        // m_FrameRect stays null.
        m_FrameRect = GetComponent<RectTransform>();
        if (m_FrameRect != null)
        {
            // Main.UIManager must already be set when this Awake runs, because its fields are read
            // immediately.
            m_UIManager = Main.UIManager;

            float fUIBorderTop = 0;
            float fUIBorderBottom = 0;

            // Both inputs add together. For example, a 44 safe-region top plus a 50 banner top
            // gives 94. The left and right insets do not depend on these flags.
            if ((m_RespectInputs & eHelperRespectInputs.SAFE_REGION) == eHelperRespectInputs.SAFE_REGION)
            {
                fUIBorderTop += m_UIManager.m_UIBorderTop_SafeRegion;
                fUIBorderBottom += m_UIManager.m_UIBorderBottom_SafeRegion;
            }

            if ((m_RespectInputs & eHelperRespectInputs.BANNER_ADS) == eHelperRespectInputs.BANNER_ADS)
            {
                fUIBorderTop += m_UIManager.m_UIBorderTop_Banner;
                fUIBorderBottom += m_UIManager.m_UIBorderBottom_Banner;
            }

            // An edge left out of m_RespectEdges contributes 0.
            float fSafeTop = (m_RespectEdges & eHelperRespectType.TOP) == eHelperRespectType.TOP ? fUIBorderTop : 0;
            float fSafeBottom = (m_RespectEdges & eHelperRespectType.BOTTOM) == eHelperRespectType.BOTTOM ? fUIBorderBottom : 0;
            float fSafeLeft = (m_RespectEdges & eHelperRespectType.LEFT) == eHelperRespectType.LEFT ? m_UIManager.m_UIBorderLeft : 0;
            float fSafeRight = (m_RespectEdges & eHelperRespectType.RIGHT) == eHelperRespectType.RIGHT ? m_UIManager.m_UIBorderRight : 0;

            m_fSizeDeltaX = m_FrameRect.sizeDelta.x;
            m_fAnchorPosX = m_FrameRect.anchoredPosition.x;
            m_fSizeDeltaY = m_FrameRect.sizeDelta.y;
            m_fAnchorPosY = m_FrameRect.anchoredPosition.y;

            // Example: a height of 200 and an anchored y of 10 give a top of 90 and a bottom of
            // 110. A top inset of 20 then makes m_fTopBorder 70.
            m_fOrigTopBorder = m_fSizeDeltaY * 0.5f - m_fAnchorPosY;
            // The m_fCurrSafe values stay 0 here, so the first LateUpdate sees any nonzero inset
            // as a change and applies it.
            m_fTopBorder = m_fOrigTopBorder - fSafeTop;
            m_fOrigBottomBorder = m_fSizeDeltaY * 0.5f + m_fAnchorPosY;
            m_fBottomBorder = m_fOrigBottomBorder - fSafeBottom;
            m_fOrigLeftBorder = m_fSizeDeltaX * 0.5f - m_fAnchorPosX;
            m_fLeftBorder = m_fOrigLeftBorder - fSafeLeft;
            m_fOrigRightBorder = m_fSizeDeltaX * 0.5f + m_fAnchorPosX;
            m_fRightBorder = m_fOrigRightBorder - fSafeRight;
        }
    }

    /// <summary>
    /// Runs after all Update calls, so changes that other scripts make to the rect during the frame
    /// are detected in the same frame.
    /// </summary>
    void LateUpdate()
    {
        if (m_FrameRect)
        {
            float fUIBorderTop = 0;
            float fUIBorderBottom = 0;

            if ((m_RespectInputs & eHelperRespectInputs.SAFE_REGION) == eHelperRespectInputs.SAFE_REGION)
            {
                fUIBorderTop += m_UIManager.m_UIBorderTop_SafeRegion;
                fUIBorderBottom += m_UIManager.m_UIBorderBottom_SafeRegion;
            }

            if ((m_RespectInputs & eHelperRespectInputs.BANNER_ADS) == eHelperRespectInputs.BANNER_ADS)
            {
                fUIBorderTop += m_UIManager.m_UIBorderTop_Banner;
                fUIBorderBottom += m_UIManager.m_UIBorderBottom_Banner;
            }

            float fSafeTop = (m_RespectEdges & eHelperRespectType.TOP) == eHelperRespectType.TOP ? fUIBorderTop : 0;
            float fSafeBottom = (m_RespectEdges & eHelperRespectType.BOTTOM) == eHelperRespectType.BOTTOM ? fUIBorderBottom : 0;
            float fSafeLeft = (m_RespectEdges & eHelperRespectType.LEFT) == eHelperRespectType.LEFT ? m_UIManager.m_UIBorderLeft : 0;
            float fSafeRight = (m_RespectEdges & eHelperRespectType.RIGHT) == eHelperRespectType.RIGHT ? m_UIManager.m_UIBorderRight : 0;

            bool bUpdateV = fSafeTop != m_fCurrSafeTop || fSafeBottom != m_fCurrSafeBottom || fSafeLeft != m_fCurrSafeLeft || fSafeRight != m_fCurrSafeRight;

            // These compare the live rect against the cached snapshot, so they are true only when
            // something else changed it.
            bool bPosXChanged = m_fAnchorPosX != m_FrameRect.anchoredPosition.x;
            bool bSizeXChanged = m_fSizeDeltaX != m_FrameRect.sizeDelta.x;
            bool bPosYChanged = m_fAnchorPosY != m_FrameRect.anchoredPosition.y;
            bool bSizeYChanged = m_fSizeDeltaY != m_FrameRect.sizeDelta.y;

            // Only ALL, TOP_AND_BOTTOM and LEFT_AND_RIGHT resize the rect.
            if (m_HelperType < eHelperType.TOP)
            {
                if (bSizeXChanged || bSizeYChanged || bUpdateV)
                {
                    // ALL updates both axes. Each paired mode refreshes only its own axis and
                    // keeps the other axis's stored insets.
                    bool bUpdateVertical = m_HelperType != eHelperType.LEFT_AND_RIGHT;
                    bool bUpdateHorizontal = m_HelperType != eHelperType.TOP_AND_BOTTOM;

                    if (bUpdateVertical)
                    {
                        m_fCurrSafeTop = fSafeTop;
                        m_fCurrSafeBottom = fSafeBottom;
                        m_fTopBorder = m_fOrigTopBorder - m_fCurrSafeTop;
                        m_fBottomBorder = m_fOrigBottomBorder - m_fCurrSafeBottom;
                    }

                    if(bUpdateHorizontal)
                    {
                        m_fCurrSafeLeft = fSafeLeft;
                        m_fCurrSafeRight = fSafeRight;
                        m_fLeftBorder = m_fOrigLeftBorder - m_fCurrSafeLeft;
                        m_fRightBorder = m_fOrigRightBorder - m_fCurrSafeRight;
                    }

                    // Continuing the example: a top of 70 and a bottom of 110 give a height of
                    // 180, down from 200.
                    m_FrameRect.sizeDelta = new Vector2(
                        bUpdateHorizontal ? m_fLeftBorder + m_fRightBorder : m_FrameRect.sizeDelta.x,
                        bUpdateVertical ? m_fTopBorder + m_fBottomBorder : m_FrameRect.sizeDelta.y
                    );
                    // Caching the written size keeps the next frame from treating this write as an
                    // outside change.
                    m_fSizeDeltaX = m_FrameRect.sizeDelta.x;
                    m_fSizeDeltaY = m_FrameRect.sizeDelta.y;
                }
            }

            if (bPosXChanged || bPosYChanged || bUpdateV)
            {
                m_fCurrSafeTop = fSafeTop;
                m_fCurrSafeBottom = fSafeBottom;
                m_fCurrSafeLeft = fSafeLeft;
                m_fCurrSafeRight = fSafeRight;

                // After an outside move, the new position becomes the base with no offset
                // included, so the old offset is not undone.
                if (bPosXChanged)
                {
                    m_fAppliedPosDeltaX = 0;
                }

                if (bPosYChanged)
                {
                    m_fAppliedPosDeltaY = 0;
                }

                float fPosDeltaX = 0;
                float fPosDeltaY = 0;

                switch (m_HelperType)
                {
                    // With a top inset of 20, y drops by 20 because the delta is subtracted below.
                    // BOTTOM raises y, LEFT raises x and RIGHT lowers x.
                    case eHelperType.TOP:
                        fPosDeltaY = fSafeTop;
                        break;
                    case eHelperType.BOTTOM:
                        fPosDeltaY = -fSafeBottom;
                        break;
                    case eHelperType.LEFT: 
                        fPosDeltaX = -fSafeLeft;
                        break;
                    case eHelperType.RIGHT: 
                        fPosDeltaX = fSafeRight;
                        break;
                    case eHelperType.LEFT_AND_RIGHT: 
                        // Shift by half the imbalance of the adjusted borders. For example, left
                        // 30 and right 50 give -10.
                        fPosDeltaX = (m_fLeftBorder - m_fRightBorder) * 0.5f;
                        break;
                    case eHelperType.TOP_AND_BOTTOM: 
                        // A top of 70 and a bottom of 110 give 20, which takes an anchored y of 10
                        // to -10.
                        fPosDeltaY = (m_fBottomBorder - m_fTopBorder) * 0.5f;
                        break;
                    case eHelperType.ALL:
                    default:
                        fPosDeltaY = (m_fBottomBorder - m_fTopBorder) * 0.5f;
                        fPosDeltaX = (m_fLeftBorder - m_fRightBorder) * 0.5f;
                        break;
                }
                
                // Adds back the previous offset before subtracting the new one. A previous offset
                // of 20 and a new one of 15 move the rect by +5 overall.
                m_FrameRect.anchoredPosition = new Vector2(
                    m_FrameRect.anchoredPosition.x + m_fAppliedPosDeltaX - fPosDeltaX,
                    m_FrameRect.anchoredPosition.y + m_fAppliedPosDeltaY - fPosDeltaY
                );
                // Cached so this write is not flagged as an outside move next frame.
                m_fAnchorPosX = m_FrameRect.anchoredPosition.x;
                m_fAnchorPosY = m_FrameRect.anchoredPosition.y;
                m_fAppliedPosDeltaX = fPosDeltaX;
                m_fAppliedPosDeltaY = fPosDeltaY;
            }
        }
    }
}
