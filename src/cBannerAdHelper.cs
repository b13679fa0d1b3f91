/*
 * Decides from page transitions whether the VALVATOR banner advert should load, show, and sit at
 * the top or bottom of the screen. Pages report when their transitions start and end, which sets
 * or clears bits in per-page status bytes. Each report asks RequestUpdate for a refresh, and
 * UpdateNow then runs once at the end of the frame, however many requests arrived. UpdateNow reads
 * every status byte, the purchase flag and the BUILD tutorial state, then pauses or resumes
 * loading, moves, shows or hides the banner, and tells the UI manager so it can make room. A
 * purchase or a game wipe also triggers a refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class cBannerAdHelper
{

    /// <summary>
    /// Inspector entry naming a page that wants a banner while it is on screen, and whether that
    /// banner goes at the bottom.
    /// </summary>
    [Serializable]
    public struct sBannerPage
    {
        public cPage.ePage m_Page;
        public bool m_BottomPosition;
    }

    /// <summary>
    /// Inspector entry naming a page that keeps banners off while any of its status bits are set.
    /// </summary>
    [Serializable]
    public struct sBlockingPage
    {
        public cPage.ePage m_Page;
    }

    sBannerPage[] m_BannerPages;
    sBlockingPage[] m_BlockingPages;

    /// <summary>
    /// Status bytes parallel to the page arrays. Bit 1 is set when a page starts transitioning in
    /// and cleared when it has fully transitioned out. Bit 2, for banner pages only, covers the
    /// time from fully shown until the page starts leaving.
    /// </summary>
    byte[] m_BannerPageStatus;
    byte[] m_BlockingPageStatus;

    /// <summary>
    /// Holds 0 until the first show, then 1 for bottom and -1 for top; starting at 0 means the
    /// first show always pushes a position to VALVATOR.
    /// </summary>
    int m_BannerPosition;
    int m_BannerHeight;

    /// <summary>
    /// Non-null while an end-of-frame refresh is pending; RequestUpdate uses it to merge several
    /// requests into one.
    /// </summary>
    Coroutine m_RefreshRequest;

    bool m_LoadingBanners;
    bool m_ShowingBanners;
    /// <summary>
    /// Set when banners were wanted before the BUILD tutorial finished; it stays set, keeping
    /// banners off, until no page wants banners at all.
    /// </summary>
    bool m_PostponingBannerDisplay;

    public cBannerAdHelper(sBannerPage[] bannerPages, sBlockingPage[] blockingPages, PrilaNia.cAdvertisingMonitor adMonitor)
    {
        m_BannerPages = bannerPages;
        m_BannerPageStatus = new byte[bannerPages.Length];
        m_BlockingPages = blockingPages;
        m_BlockingPageStatus = new byte[blockingPages.Length];

        // Loading starts paused so that it matches m_LoadingBanners starting false.
        VALVATOR.pauseBanner();

        // Height changes reach the UI only while a banner is showing; otherwise the stored height
        // is reported when the banner next opens.
        adMonitor.onBannerAdHeightChanged += delegate ()
        {
            m_BannerHeight = VALVATOR.getBannerAdHeight();
            if (m_ShowingBanners)
            {
                Main.UIManager.OnBannerAdvertOpened(m_BannerHeight > 0, m_BannerPosition < 0, m_BannerHeight);
            }
        };

        // After any purchase, the next UpdateNow sees the purchased flag and hides and pauses the
        // banner.
        Main.IAPHelper.OnAnyPurchaseSuccess += delegate ()
        {
            RequestUpdate();
        };
    }

    /// <summary>
    /// Returns one tenth of the screen height, e.g. 192 pixels on a 1920-pixel-high screen; it does
    /// not use the height the advert reports.
    /// </summary>
    public float CalculateBannerHeight()
    {
        return Screen.height / 10.0f;
    }

    /// <summary>
    /// Clears every page status and cancels a pending refresh, then updates at once rather than at
    /// frame end, so the banner is hidden and loading paused straight away.
    /// </summary>
    public void GameWillBeWiped()
    {
        Array.Clear(m_BlockingPageStatus, 0, m_BlockingPageStatus.Length);
        Array.Clear(m_BannerPageStatus, 0, m_BannerPageStatus.Length);

        if (m_RefreshRequest != null)
        {
            Main.AdvertsManager.StopCoroutine(m_RefreshRequest);
            m_RefreshRequest = null;
        }

        UpdateNow();
    }

    public void PageTransitionInStarted(cPage.ePage page)
    {
        int iBannerPageIndex = FindBannerPage(page);
        int iBlockingPageIndex = FindBlockingPage(page);

        if (iBannerPageIndex >= 0)
        {
            // Bit 1 marks the page as arriving or on screen.
            m_BannerPageStatus[iBannerPageIndex] |= 1;

            // only request an update if we haven't purchased Away With Ads (otherwise this opens the Advert banners!)
            if (Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_PURCHASED))
            {
                return;
            }

            // No refresh is queued when loading is already on; PageTransitionInEnded queues one if
            // banners are not yet showing.
            if (!m_LoadingBanners)
            {
                RequestUpdate();
            }
        }

        if (iBlockingPageIndex >= 0)
        {
            m_BlockingPageStatus[iBlockingPageIndex] |= 1;
            RequestUpdate(); // have to update while things are moving, because eg. a pause menu may be sliding on top of a newly-displayed blocker page
        }
    }

    public void PageTransitionInEnded(cPage.ePage page)
    {
        int iBannerPageIndex = FindBannerPage(page);

        if (iBannerPageIndex >= 0)
        {
            // Bit 2 marks the page as fully arrived.
            m_BannerPageStatus[iBannerPageIndex] |= 2;

            // only request an update if we haven't purchased Away With Ads (otherwise this opens the Advert banners!)
            if (Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_PURCHASED))
            {
                return;
            }

            if (!m_ShowingBanners)
            {
                RequestUpdate();
            }
        }
    }

    public void PageTransitionOutStarted(cPage.ePage page)
    {
        int iBannerPageIndex = FindBannerPage(page);

        if (iBannerPageIndex >= 0)
        {
            // Clears bit 2 as the page starts leaving, and keeps bit 1 until the page is fully
            // gone.
            m_BannerPageStatus[iBannerPageIndex] = (byte)(m_BannerPageStatus[iBannerPageIndex] & ~2);
            RequestUpdate();
        }
    }

    public void PageTransitionOutEnded(cPage.ePage page)
    {
        int iBannerPageIndex = FindBannerPage(page);
        int iBlockingPageIndex = FindBlockingPage(page);

        if (iBannerPageIndex >= 0)
        {
            m_BannerPageStatus[iBannerPageIndex] = (byte)(m_BannerPageStatus[iBannerPageIndex] & ~1);
            
            // A departing banner page forces a refresh only when loading is on or display is
            // postponed, since those are the states its departure can end.
            if (m_LoadingBanners || m_PostponingBannerDisplay)
            {
                RequestUpdate();
            }
        }

        if (iBlockingPageIndex >= 0)
        {
            m_BlockingPageStatus[iBlockingPageIndex] = (byte)(m_BlockingPageStatus[iBlockingPageIndex] & ~1);
            RequestUpdate(); // have to update while things are moving, because eg. the revive screen may be sliding out and revealing something which needs a banner
        }
    }

    /// <summary>
    /// Linear search by page that returns -1 when the page is not listed; if a page is listed
    /// twice, only the first entry is used.
    /// </summary>
    int FindBannerPage(cPage.ePage page)
    {
        for (int i = 0; i < m_BannerPages.Length; ++i)
        {
            if (m_BannerPages[i].m_Page == page) return i;
        }

        return -1;
    }

    int FindBlockingPage(cPage.ePage page)
    {
        for (int i = 0; i < m_BlockingPages.Length; ++i)
        {
            if (m_BlockingPages[i].m_Page == page) return i;
        }

        return -1;
    }

    /// <summary>
    /// Starts UpdateLater on the adverts manager only when none is pending, so a burst of
    /// transitions in one frame yields a single UpdateNow.
    /// </summary>
    void RequestUpdate()
    {
        if (m_RefreshRequest == null)
        {
            m_RefreshRequest = Main.AdvertsManager.StartCoroutine(UpdateLater());
        }
    }

    IEnumerator UpdateLater()
    {
        // Waiting for the end of the frame lets every transition reported this frame reach the
        // status bytes first.
        yield return new WaitForEndOfFrame();

        // Cleared before UpdateNow so that a request raised during it schedules a fresh refresh.
        m_RefreshRequest = null;
        UpdateNow();
    }

    void UpdateNow()
    {
        bool loadBanners = false;
        bool showBanners = false;
        bool bottomedBanners = false;

        // Purchasers never get banners: all three flags stay false, which hides the banner and
        // pauses loading.
        if (!Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_PURCHASED))
        {
            bool showBlocker = false;

            for (int i = 0; i < m_BlockingPages.Length; ++i)
            {
                byte blockerStatus = m_BlockingPageStatus[i];
                // Any bit set on any blocking page keeps banners off, even while that page is
                // mid-transition.
                if (blockerStatus != 0)
                {
                    showBlocker = true;
                }
            }

            if (!showBlocker)
            {
                for (int i = 0; i < m_BannerPages.Length; ++i)
                {
                    byte bannerStatus = m_BannerPageStatus[i];

                    // Any banner page with bit 1 set turns both loading and showing on; the last
                    // such page in array order decides top or bottom.
                    if ((bannerStatus & 1) == 1)
                    {
                        loadBanners = true;
                    }

                    if ((bannerStatus & 1) == 1)
                    {
                        showBanners = true;
                        bottomedBanners = m_BannerPages[i].m_BottomPosition;
                    }
                }
            }
        }

        if (loadBanners || showBanners)
        {
            // Example: a banner page arrives before BUILD is done, so nothing shows and the flag
            // is set. Even after BUILD finishes, banners stay off until a refresh finds no page
            // wanting them, which clears the flag.
            if (m_PostponingBannerDisplay || !Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.BUILD))
            {
                loadBanners = false;
                showBanners = false;
                m_PostponingBannerDisplay = true;
            }
        }
        else
        {
            m_PostponingBannerDisplay = false;
        }
        

        // VALVATOR pause or resume is called only when the wanted loading state changes.
        if (m_LoadingBanners != loadBanners)
        {
            if (loadBanners)
            {
                VALVATOR.resumeBanner();
            }
            else
            {
                VALVATOR.pauseBanner();
            }

            m_LoadingBanners = loadBanners;
        }

        if (showBanners)
        {
            int bannerPositionChange;
            
            // Maps bottom to 1 and top to -1 so the result can be compared with m_BannerPosition.
            if (bottomedBanners)
            {
                bannerPositionChange = 1;
            }
            else
            {
                bannerPositionChange = -1;
            }

            if (m_BannerPosition != bannerPositionChange)
            {
                VALVATOR.setBannerBottomPosition(bottomedBanners);
                m_BannerPosition = bannerPositionChange;
                // When a banner is already showing, a move is reported to the UI at once; when
                // none is showing, the show branch below reports it.
                if (m_ShowingBanners)
                {
                    Main.UIManager.OnBannerAdvertOpened(m_BannerHeight > 0, m_BannerPosition < 0, m_BannerHeight);
                }
            }

            // On the first show, VALVATOR displays the banner and the UI is told its height and
            // whether it sits at the top (position -1).
            if (!m_ShowingBanners)
            {
                VALVATOR.showBannerAd();
                Main.UIManager.OnBannerAdvertOpened(m_BannerHeight > 0, m_BannerPosition < 0, m_BannerHeight);
            }

            m_ShowingBanners = true;
        }
        else if (m_ShowingBanners)
        {
            VALVATOR.hideBannerAd();
            Main.UIManager.OnBannerAdvertOpened(false, false, 0);
            m_ShowingBanners = false;
        }
    }
}
