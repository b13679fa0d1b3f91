/*
 * Owns the game's UI pages. Start instantiates every page prefab in the draw-order list under the
 * canvas named UI and sets sibling order so later entries draw on top. Pages are added by type
 * through RegisterPage, and the show, hide and query methods look them up by that type. Showing or
 * hiding a non-overlay page sets a flag that LateUpdate uses once per frame to find the topmost
 * visible page and, if it changed, log a screen event and offer an interstitial advert. It also
 * turns safe-area insets and an open banner ad into canvas-unit borders, and keeps text updaters
 * grouped by key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class cUIManager : MonoBehaviour {
    [System.Serializable]
    public struct sPageResource {
        public cPage.ePage      m_Type;
        public GameObject       m_Prefab;
    }

    [HideInInspector] public Camera              m_UICamera;

    [HideInInspector] public bool                m_AdBannerOpen  = false;
    [HideInInspector] public bool                m_AdBannerTop   = false;

    /// <summary>
    /// Safe-area insets in native screen pixels; they are static so SetSafeAreas can store them
    /// before any instance exists, and Start then applies them.
    /// </summary>
    [HideInInspector] public static float         m_SafeBorderTop = 0;
    [HideInInspector] public static float         m_SafeBorderBottom;
    [HideInInspector] public static float         m_SafeBorderLeft;
    [HideInInspector] public static float         m_SafeBorderRight;

    /// <summary>
    /// Borders in canvas units, written only by RecalculateUIBorders; the top and bottom totals are
    /// the safe-region part plus the banner part.
    /// </summary>
    [HideInInspector] public float               m_UIBorderTop_SafeRegion;
    [HideInInspector] public float               m_UIBorderTop_Banner;
    [HideInInspector] public float               m_UIBorderTop;
    [HideInInspector] public float               m_UIBorderBottom_SafeRegion;
    [HideInInspector] public float               m_UIBorderBottom_Banner;
    [HideInInspector] public float               m_UIBorderBottom;
    [HideInInspector] public float               m_UIBorderLeft;
    [HideInInspector] public float               m_UIBorderRight;
    /// <summary>
    /// Multipliers for the top, bottom, left and right safe insets in x, y, z and w; x or y is
    /// replaced by 1 on the side where a banner ad is open.
    /// </summary>
    public Vector4                               m_SafeBorderScaling = Vector4.one;

    private int                                 m_AdBannerHeight = 0;

    private Transform                           m_UIHolder;
    [HideInInspector] public Vector2            m_OriginalReferenceRes = new Vector2();
    private CanvasScaler                        m_CanvasScaler;

    /// <summary>
    /// Registered pages keyed by the int value of their page type; m_PageList holds the same pages
    /// in registration order for scans over all of them.
    /// </summary>
    private Dictionary<int, cPage>              m_Pages = new Dictionary<int, cPage>(32);
    private Dictionary<int, List<cTextUpdater>> m_TextToUpdate = new Dictionary<int, List<cTextUpdater>>(64);

    private List<cPage>                         m_PageList = new List<cPage>(32);

    /// <summary>
    /// Set when a non-overlay page is shown or hidden; LateUpdate clears it and checks the visible
    /// page at most once per frame.
    /// </summary>
    private bool                                m_bTransitionCheckPending = false;

    [SerializeField]
    public List<sPageResource>                  m_PageDrawOrder = new List<sPageResource>(32);

//

    void Awake() {
        Main.UIManager = this;
        Main.ClassInitialised( this );
    }

//

    void Start() {
        // Find Camera
        if( m_UICamera == null ) {
            // Searched only when no camera was set; the first camera named exactly UICamera wins,
            // and the field stays null if none is found.
            Camera[] cams = GameObject.FindObjectsOfType<Camera>();
            for( int index = 0, count = cams.Length; index < count; index++ ) {
                if( cams[index].name.CompareTo( "UICamera" ) == 0 ) {
                    m_UICamera = cams[index];
                    break;
                }
            }
        }

        // Find UI Holder
        FindUIHolder( ref m_UIHolder );

        m_CanvasScaler = m_UIHolder.GetComponent<CanvasScaler>();
        m_OriginalReferenceRes = m_CanvasScaler.referenceResolution;

        int sortedPageCount = m_PageDrawOrder.Count;
        List<Transform> SortedPages = new List<Transform>( sortedPageCount );
        Dictionary<cPage.ePage, int> UnsortedPages = new Dictionary<cPage.ePage, int>( sortedPageCount );
        // Entries with no prefab or an unset type are logged and skipped, and the debug screen
        // entry is skipped silently, so not every entry yields a page.
        for( int pageIndex = 0; pageIndex < sortedPageCount; pageIndex++ ) {
            GameObject prefab = m_PageDrawOrder[pageIndex].m_Prefab;
            if( prefab == null ) {
                Debug.LogError( "UI page prefab not found: " + m_PageDrawOrder[pageIndex].m_Type );
                continue;
            }
            if( m_PageDrawOrder[pageIndex].m_Type == cPage.ePage.NOT_SET ) {
                Debug.LogError( "Page enum on the " + prefab.name + " was not set" );
                continue;
            }
            if( m_PageDrawOrder[pageIndex].m_Type == cPage.ePage.DEBUG_SCREEN ) continue;

            GameObject page = GameObject.Instantiate( prefab );
            page.transform.GetChild( 0 ).gameObject.SetActive( false );
            // Records the type's position in the draw order; Dictionary.Add throws if the same
            // type appears twice in the list.
            UnsortedPages.Add( m_PageDrawOrder[pageIndex].m_Type, pageIndex );
            SortedPages.Add( page.transform );
            // Passing false keeps the prefab's local layout under the canvas instead of preserving
            // its world position.
            page.transform.SetParent( m_UIHolder, false );
        }

        // Order pages in sibling index to make it draw in correct order
        for( int index = 0, count = SortedPages.Count; index < count; index++ ) {
            cPage page = SortedPages[index].GetComponent<cPage>();
            if( page != null ) {
                // The page's own m_Page must match the type it was listed under, or this lookup
                // throws. Using the draw-order index as the sibling index makes later list entries
                // render above earlier ones.
                SortedPages[index].SetSiblingIndex( UnsortedPages[page.m_Page] );
            }
        }

        // Update the UI borders initially
        RecalculateUIBorders();
    }

    public void OnBannerAdvertOpened( bool bOpened, bool bTop, int nHeight ) {
        Debug.Log( "Banner ad was " + ( bOpened ? "opened" : "closed" ) );
        m_AdBannerOpen = bOpened;
        m_AdBannerTop = bTop;
        m_AdBannerHeight = nHeight;
        RecalculateUIBorders();
    }

    public static void SetSafeAreas( float fTop, float fBottom, float fLeft, float fRight ) {
        m_SafeBorderTop = fTop;
        m_SafeBorderBottom = fBottom;
        m_SafeBorderLeft = fLeft;
        m_SafeBorderRight = fRight;
        // With no manager yet, only the statics are stored, and Start applies them later.
        if( Main.UIManager ) {
            Main.UIManager.RecalculateUIBorders();
        }
    }

    /// <summary>
    /// Converts insets from native pixels to canvas units. For example, with native height 2000 and
    /// holder and reference heights of 1000, both ratios are 0.5. A top inset of 100 with x scaling
    /// 0.8 and no banner gives 40. With a 120-pixel banner open at the top, the scaling becomes 1,
    /// so 50 plus a banner part of 60 gives 110, and the bottom is unchanged.
    /// </summary>
    public void RecalculateUIBorders() {
        float fullscreenHeight = Main.QualityManager.m_NativeResolution.height;
        float ratioReferenceToFullscreen = m_OriginalReferenceRes.y / fullscreenHeight;
        
        // Safe insets scale by the holder's current height while banner height scales by the
        // reference resolution, so the two ratios can differ.
        float ratioSizeToFullscreen = ( ( RectTransform )m_UIHolder ).sizeDelta.y / fullscreenHeight;

        float topScaling    = m_AdBannerOpen && m_AdBannerTop ? 1.0f : m_SafeBorderScaling.x;
        float bottomScaling = m_AdBannerOpen && !m_AdBannerTop ? 1.0f : m_SafeBorderScaling.y;

        m_UIBorderTop_SafeRegion    = m_SafeBorderTop    * topScaling    * ratioSizeToFullscreen;
        m_UIBorderBottom_SafeRegion = m_SafeBorderBottom * bottomScaling * ratioSizeToFullscreen;
        
        m_UIBorderTop_Banner        = ( m_AdBannerOpen && m_AdBannerTop  ? m_AdBannerHeight : 0 ) * ratioReferenceToFullscreen;
        m_UIBorderBottom_Banner     = ( m_AdBannerOpen && !m_AdBannerTop ? m_AdBannerHeight : 0 ) * ratioReferenceToFullscreen;
        
        m_UIBorderTop               = m_UIBorderTop_SafeRegion    + m_UIBorderTop_Banner;
        m_UIBorderBottom            = m_UIBorderBottom_SafeRegion + m_UIBorderBottom_Banner;

        m_UIBorderLeft              = m_SafeBorderLeft  * m_SafeBorderScaling.z * ratioSizeToFullscreen;
        m_UIBorderRight             = m_SafeBorderRight * m_SafeBorderScaling.w * ratioSizeToFullscreen;
    }
    /// <summary>
    /// Returns the top safe inset in canvas units using the caller's scaling in place of
    /// m_SafeBorderScaling and ignoring any banner; an inset of 100 with scaling 1 and ratio 0.5
    /// gives 50.
    /// </summary>
    public float CalculateGapForUpdateBanner( float safeBorderScaling ) {
        float fullscreenHeight = Main.QualityManager.m_NativeResolution.height;
        
        float ratioSizeToFullscreen = ( ( RectTransform )m_UIHolder ).sizeDelta.y / fullscreenHeight;

        return m_SafeBorderTop * safeBorderScaling * ratioSizeToFullscreen;
    }

    void Update() {
    }

    void LateUpdate() {
        if( m_bTransitionCheckPending ) {
            // Cleared before the check, so a single check covers all page changes made during the
            // frame.
            m_bTransitionCheckPending = false;

            cPage.ePage page = GetUppermostShownPage();
            bool bIsOverlayPage = IsTransitoryPage( page );
            // Race entry, boss race entry, race finish and animated transition pages never count
            // as a new screen, and neither does an unchanged page or no page at all.
            if( !bIsOverlayPage ) {
                if( page != cPage.ePage.NOT_SET && 
                    page != Main.ScreenEventHelper.LastPage ) {
                    SignalPageTransition( page );
                }
            }
        }
    }

    public void ShowPage( cPage.ePage page ) {
        if( m_Pages.ContainsKey( ( int )page ) ) {
            Main.GameManager.PageTransitionInStarted( page );
            m_Pages[( int )page].Show();
            
            // Overlay pages never request a check; |= keeps a check already requested earlier in
            // the frame.
            m_bTransitionCheckPending |= !IsOverlayPage( page );
        }
        else {
            Debug.LogError( "[ShowPage] Page " + page + " doesn't exist in the scene!", gameObject );
        }
    }

    /// <summary>
    /// Unlike ShowPage, an unregistered page is ignored without logging.
    /// </summary>
    public void HidePage( cPage.ePage page ) {
        if( m_Pages.ContainsKey( ( int )page ) ) {
            Main.GameManager.PageTransitionOutStarted( page );
                
            m_Pages[( int )page].Hide();
            
            m_bTransitionCheckPending |= !IsOverlayPage( page );
        }
    }

    public void ForceHidePage( cPage.ePage page ) {
        if( m_Pages.ContainsKey( ( int )page ) ) {
            Main.GameManager.PageTransitionOutStarted( page );
        
            m_Pages[( int )page].ForceHide();
            
            m_bTransitionCheckPending |= !IsOverlayPage( page );
        }
    }

    void SignalPageTransition( cPage.ePage page ) {
        // Add event
        float startButtonTime = Main.ScreenEventHelper.LastButtonTime.time;
        int   lastFrame       = Main.ScreenEventHelper.LastButtonTime.frameCount;

        // Calculate the time spent out of the previous page
        float durationSpent = Main.ScreenEventHelper.Timer.time - startButtonTime;

        string lastButton = Main.ScreenEventHelper.LastButton;
        // Captured before BeginPage is passed the new page, and reused as the previous-page name
        // for the advert check below.
        string prevPage   = Main.ScreenEventHelper.LastPage.ToString();
        string nextPage   = page.ToString();

        VALVATOR.addEvent( "screen-enter",
            "screen", prevPage, nextPage, lastFrame, ( long )( durationSpent * 1000 ),
            lastButton == null ? "None" : lastButton, ( long )( startButtonTime * 1000 ), null, true );

        Main.ScreenEventHelper.BeginPage( page );

        // Check adverts on page changed
        Main.AdvertsManager.ShowInterstitial( prevPage, nextPage );
    }

    cPage.ePage GetUppermostShownPage() {
        int pageIndex = m_PageDrawOrder.Count;
        // Walks the draw order from the last entry to the first, that is from the topmost drawn
        // page down; an empty list returns NOT_SET.
        for( int index = pageIndex; --index >= 0; ) {
            cPage.ePage type = m_PageDrawOrder[index].m_Type;
            if( IsOverlayPage( type ) ) continue;

            cPage page = TryGetPage( type );
            // Unregistered pages, inactive pages and pages still animating out are passed over, so
            // a closing page is not reported as visible.
            if( page == null || !page.IsPageActive() || page.IsInTransitionOUT() ) continue;

            // The countdown is reported as the gameplay screen, so moving between those two does
            // not count as a screen change.
            return GetPageRepresentedByPage( type );
        }
        return cPage.ePage.NOT_SET;
    }

    public bool IsOverlayPage( cPage.ePage page ) {
        switch( page ) {
            case cPage.ePage.VIDEO_LOADING_SCREEN:
            case cPage.ePage.GAMEPLAY_DEBUG_SCREEN:
            case cPage.ePage.PICKUP_OVERLAY_SCREEN:
            case cPage.ePage.FRAMERATE_OVERLAY_SCREEN:
            case cPage.ePage.PURCHASE_STARTING_SCREEN:
            case cPage.ePage.BOSS_BAR_SCREEN:
            case cPage.ePage.INTERNET_CONNECTION_SCREEN:
            case cPage.ePage.UPDATE_BANNER_SCREEN:
                return true;
        }
        return false;
    }

    public bool IsTransitoryPage( cPage.ePage page ) {
        switch( page ) {
            case cPage.ePage.RACEENTRY_SCREEN: {
                return true;
            }
            
            case cPage.ePage.BOSSRACEENTRY_SCREEN: {
                return true;
            }

            case cPage.ePage.RACE_FINISH_SCREEN: {
                return true;
            }

            default: {
                // Animated transition pages are also treated as transitory.
                return IsAnimatedTransitionPage( page );
            }
        }
    }

    public bool IsAnimatedTransitionPage( cPage.ePage page ) {
        switch( page ) {
            case cPage.ePage.TITLE_TRANSITION_SCREEN:
            case cPage.ePage.TITLE_TRANSITION_REVERSE_SCREEN:
            case cPage.ePage.GENERIC_TRANSITION_SCREEN:
            case cPage.ePage.TRANSITION_SCREEN:
                return true;
        }
        return false;
    }

    public cPage.ePage GetPageRepresentedByPage( cPage.ePage page ) {
        switch( page ) {
            case cPage.ePage.COUNTDOWN_SCREEN: {
                return cPage.ePage.GAMEPLAY_SCREEN;
            }
        }
        return page;
    }

    public bool IsPageActive( cPage.ePage page ) {
        if( m_Pages.ContainsKey( ( int )page ) ) {
            return m_Pages[( int )page].IsPageActive();
        }

        // Unknown pages are logged and reported as inactive.
        Debug.LogError( "[IsPageActive] Page " + page + " doesn't exist in the scene!", gameObject );
        return false;
    }

    public int GetActivePageCount() {
        int activePageCount = 0;
        for( int index = 0, count = m_PageList.Count; index < count; index++ ) {
            if( m_PageList[index].IsPageActive() ) {
                activePageCount++;
            }
        }
        return activePageCount;
    }

    public int GetPageShownCount( cPage.ePage page ) {
        if( m_Pages.ContainsKey( ( int )page ) )
            return m_Pages[( int )page].GetShownCount();
        return 0;
    }

    public void RegisterPage( cPage.ePage page, cPage pageObject ) {
        // Dictionary.Add throws on a type registered twice before the list is touched, so both
        // collections stay in step.
        m_Pages.Add( ( int )page, pageObject );
        m_PageList.Add( pageObject );
    }

    public void RegisterText( cTextUpdater.eText text, cTextUpdater textUpdater ) {
        // The first updater for a key creates its list, and later ones are appended, duplicates
        // included.
        if( !m_TextToUpdate.ContainsKey( ( int )text ) ) {
            List<cTextUpdater> textList = new List<cTextUpdater>( 4 );
            textList.Add( textUpdater );
            m_TextToUpdate.Add( ( int )text, textList );
        }
        else {
            m_TextToUpdate[( int )text].Add( textUpdater );
        }
    }

    public void UpdateText( cTextUpdater.eText text, int amount, bool bUpdateInactive = false ) {
        if( m_TextToUpdate.ContainsKey( ( int )text ) ) {
            List<cTextUpdater> textList = m_TextToUpdate[( int )text];
            for( int t = textList.Count, index = 0; index < t; index++ ) {
                cTextUpdater updater = textList[index];
                // Checks the updater's own active flag rather than its hierarchy, so one under an
                // inactive parent is still updated; bUpdateInactive updates every updater.
                if( updater.gameObject.activeSelf || bUpdateInactive ) {
                    textList[index].SetFormattedNumber( amount );
                }
            }
        }
    }

    public void RefreshText( cTextUpdater.eText text ) {
        if( m_TextToUpdate.ContainsKey( ( int )text ) ) {
            List<cTextUpdater> textList = m_TextToUpdate[( int )text];
            for( int t = textList.Count, index = 0; index < t; index++ ) {
                // Unlike UpdateText, this refreshes every registered updater whether active or
                // not.
                textList[index].RefreshText();
            }
        }
    }

    public bool IsTransitioning() {
        for( int index = 0, count = m_PageList.Count; index < count; index++ ) {
            if( m_PageList[index].IsInTransition() ) {
                return true;
            }
        }
        return false;
    }

    public Animator TryGetPageAnimator( cPage.ePage page ) {
        if( m_Pages.ContainsKey( ( int )page ) ) {
            return m_Pages[( int )page].GetAnimator();
        }
        return null;
    }

    public cPage TryGetPage( cPage.ePage page ) {
        if( m_Pages.ContainsKey( ( int )page ) ) {
            return m_Pages[( int )page];
        }
        return null;
    }

    public void FindUIHolder( ref Transform UI ) {
        // The first CanvasScaler on an object named exactly UI becomes the holder; if there is
        // none, the error is logged and the passed reference is left unchanged.
        CanvasScaler[] vsScalers = FindObjectsOfType<CanvasScaler>();
        for( int index = 0, count = vsScalers.Length; index < count; index++ ) {
            if( vsScalers[index].name.CompareTo( "UI" ) == 0 ) {
                UI = vsScalers[index].transform;
                break;
            }
        }

        if( UI == null ) {
            Debug.LogError( "Couldn't find UI holder object, make sure that it is present in the scene and has Canvas Scaler component assigned" );
            return;
        }
    }

    public List<sPageResource> GetPageDrawOrder() {
        // Returns the live list, so changes to it affect later topmost-page searches.
        return m_PageDrawOrder;
    }
}
