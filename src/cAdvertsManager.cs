/*
 * Drives interstitials, rewarded videos, cross-promo news and banners through the VALVATOR SDK and
 * the monitor components that Awake attaches. Short bit masks record, per ad type, which ads are
 * being fetched, are awaiting a show, are showing or have asked for a soft pause; cross-promo
 * types use bits from 8 up in the same masks. A rewarded video runs ShowRewardedVideo, then the
 * loading page, then OnVideoLoadingTransitionInComplete, then the SDK show. The completion
 * callback picks a reward that runs at once or when the loading page finishes closing. Update
 * times out stalled shows, refetches rewarded ads after a cooldown and polls the news futures.
 */
using System;
using System.Collections.Generic;
using SelmeVex;
using PrilaNia;
using UnityEngine;

public class cAdvertsManager : MonoBehaviour
{
	public enum VideoRewardItem
	{
		CHEST_OPEN,
		CHEST_UPGRADE,
		VIDEO_BUILD_HOUSE,
		VIDEO_BUILD_PROPS,
		CHANGE_RACE_TYPE
	}
	
	public enum CrossPromoType
	{
		AUTO,
		MANUAL
	}
	
	/// <summary>
	/// Passes every page transition to the banner-ad helper, and also wakes, sleeps or notifies the
	/// update-banner helper on title and update-banner pages.
	/// </summary>
	public class cBanners
	{
		private readonly cBannerAdHelper m_BannerAds;
		
		public readonly cUpdateBannerHelper UpdateBanners;
		
		public cBanners(cBannerAdHelper bannerAds, cUpdateBannerHelper updateBanners)
		{
			m_BannerAds = bannerAds;
			UpdateBanners = updateBanners;
		}
		
		public void PageTransitionInStarted(cPage.ePage page)
		{
			m_BannerAds.PageTransitionInStarted(page);
			if (page == cPage.ePage.TITLE_SCREEN || page == cPage.ePage.TITLE_FTUE_SCREEN)
			{
				UpdateBanners.WakeUp();
			}
		}
		
		public void PageTransitionInEnded(cPage.ePage page)
		{
			m_BannerAds.PageTransitionInEnded(page);
			if (page == cPage.ePage.UPDATE_BANNER_SCREEN)
			{
				UpdateBanners.BannerIsOn();
			}
		}
		
		/// <summary>
		/// Leaving either title page puts the update banner to sleep, the counterpart of WakeUp on
		/// entry.
		/// </summary>
		public void PageTransitionOutStarted(cPage.ePage page)
		{
			m_BannerAds.PageTransitionOutStarted(page);
			if (page == cPage.ePage.TITLE_SCREEN || page == cPage.ePage.TITLE_FTUE_SCREEN)
			{
				UpdateBanners.Sleep();
			}
			if (page == cPage.ePage.UPDATE_BANNER_SCREEN)
			{
				UpdateBanners.BannerIsLeaving();
			}
		}
		
		public void PageTransitionOutEnded(cPage.ePage page)
		{
			m_BannerAds.PageTransitionOutEnded(page);
			if (page == cPage.ePage.UPDATE_BANNER_SCREEN)
			{
				UpdateBanners.BannerIsOff();
			}
		}
		
		public void UpdateAvailable(bool downloadError)
		{
			UpdateBanners.UpdateAvailable(downloadError);
		}
		
		public void GameWillBeWiped()
		{
			m_BannerAds.GameWillBeWiped();
			UpdateBanners.GameWillBeWiped();
		}
	}
	
	/// <summary>
	/// REWARDED_VIDEO_CAP_KEY names the overall rewarded-video cap both in config and in the
	/// journal; INTERSTITIAL_MANAGER_KEY names the interstitial config section.
	/// </summary>
	private const string REWARDED_VIDEO_CAP_KEY = "rVC";
	
	private const string INTERSTITIAL_MANAGER_KEY = "iMC";
	
	private cRewardedVideoJournal m_RewardedVideoJournal;

	/// <summary>
	/// Reward the current rewarded video is for; ShowRewardedVideo sets it, and the show-success
	/// and completion callbacks read it.
	/// </summary>
	private VideoRewardItem m_VideoRewardItem;
	
	/// <summary>
	/// Stops a second completion callback from granting the reward twice; reset in
	/// ShowRewardedVideo.
	/// </summary>
	private bool m_VideoRewardActionSet;
	private Action m_VideoRewardAction;
	
	/// <summary>
	/// Bit (int)AdType marks an ad and bit 8 + (int)CrossPromoType marks news, so both fit in one
	/// short.
	/// </summary>
	private short m_SoftPauseFlags;
	private short m_AnticipatingFlags;
	private short m_ShowingFlags;
	private short m_FetchingFlags;
	
	public cBannerAdHelper.sBannerPage[] m_PagesWithBannerAds = new cBannerAdHelper.sBannerPage[0];
	
	public cBannerAdHelper.sBlockingPage[] m_PagesBlockingBannerAds = new cBannerAdHelper.sBlockingPage[0];
	
	private float m_fTimeout;
	
	public float m_ShowAdvertTimeout = 3f;
	
	/// <summary>
	/// Both arrays are sized 4 and indexed by (int)VALVATOR.AdType; m_AdCacheTime holds the seconds
	/// left before the next fetch, counted down in UpdateFetch.
	/// </summary>
	private bool[] m_AdReady = new bool[4];
	private float[] m_AdCacheTime = new float[4];
	
	/// <summary>
	/// Refetch delay after an ad closes or fails to show; m_OnFailRecacheTime applies after a load
	/// failure.
	/// </summary>
	public float m_OnSuccessRecacheTime = 0.1f;
	
	public float m_OnFailRecacheTime = 5f;
	
	/// <summary>
	/// True while either news future is pending; Update clears it once both have been consumed.
	/// </summary>
	private bool m_HaveShowNewsFuture;
	private Future<bool> m_ShowManualNewsFuture;
	private Future<bool> m_ShowAutoNewsFuture;
	
	/// <summary>
	/// Set by ReturningFromCompletedBuild to skip exactly one interstitial.
	/// </summary>
	private bool m_JustCompletedBuild;
	
	/// <summary>
	/// Updated on each ShowInterstitial call so OnAutoNewsReady can show news that becomes ready
	/// later while the title screen is up.
	/// </summary>
	private bool m_IsOnTitleScreen;
	
	public cBanners Banners { get; private set; }
	
	/// <summary>
	/// An ad is anticipated between the request to show it and its success callback; while busy,
	/// rewarded fetches and late auto news wait.
	/// </summary>
	public bool IsBusy { get { return m_ShowingFlags != 0 || m_AnticipatingFlags != 0; } }

	private void Awake()
	{
		Main.AdvertsManager = this;
		Main.ClassInitialised(this);

		m_RewardedVideoJournal = new cRewardedVideoJournal();

		// The monitor raises the SDK callbacks; the handlers below keep the flag masks in step
		// with them.
		var advertisingMonitor = gameObject.AddComponent(typeof(cAdvertisingMonitor)) as cAdvertisingMonitor;
		// updateSoftPause recomputes from the whole mask, so time and audio stay paused while any
		// type's bit is set.
		advertisingMonitor.onSoftPause += (adType, pauseStatus) => {
			advertisingLog("[ADVERTISING] onSoftPause " + adType + " pauseStatus: " + pauseStatus);
			if (pauseStatus) {
				setFlagForAdType(ref m_SoftPauseFlags, adType);
			}
			else {
				clearFlagForAdType(ref m_SoftPauseFlags, adType);
			}
			updateSoftPause();
		};
		advertisingMonitor.onAdShowSuccess += (adType) => {
			advertisingLog("[ADVERTISING] onAdShowSuccess " + adType);
			// Callbacks that carry the default AdType are ignored. Success moves the type from
			// anticipated to showing, which also stops Update's timeout.
			if (adType != default(VALVATOR.AdType)) {
				clearFlagForAdType(ref m_AnticipatingFlags, adType);
				setFlagForAdType(ref m_ShowingFlags, adType);
				if (adType == VALVATOR.AdType.REWARDED) {
					var capKey = getRewardedVideoCapKey(m_VideoRewardItem);
					m_RewardedVideoJournal.RecordShowSuccess(REWARDED_VIDEO_CAP_KEY, capKey);
					// This seems to be needed, as app metrica doesn't log the corresponding hide event for rewarded videos.
					Main.UIManager.HidePage(cPage.ePage.VIDEO_LOADING_SCREEN);
				}
			}
		};
		advertisingMonitor.onAdShowFail += (adType) => {
			advertisingLog("[ADVERTISING] onAdShowFail " + adType);
			if (adType != default(VALVATOR.AdType)) {
				// A failed show clears the showing bit and removes the loading page so the player
				// isn't stuck on it.
				clearFlagForAdType(ref m_ShowingFlags, adType);
				m_AdCacheTime[(int)adType] = m_OnSuccessRecacheTime;
				Main.UIManager.HidePage(cPage.ePage.VIDEO_LOADING_SCREEN);
			}
		};
		advertisingMonitor.onAdLoadSuccess += (adType) => {
			advertisingLog("[ADVERTISING] onAdLoadSuccess " + adType);
			clearFlagForAdType(ref m_FetchingFlags, adType);
			// A loaded ad stays ready until OnVideoLoadingTransitionInComplete clears it to force
			// a new fetch.
			m_AdReady[(int)adType] = true;
		};
		advertisingMonitor.onAdLoadFail += (adType, error) => {
			advertisingLog("[ADVERTISING] onAdLoadFail " + adType + " error: " + error);
			clearFlagForAdType(ref m_FetchingFlags, adType);
			var ord = (int)adType;
			m_AdReady[ord] = false;
			// After a failed load, UpdateFetch waits m_OnFailRecacheTime before trying again.
			m_AdCacheTime[ord] = m_OnFailRecacheTime;
		};
		advertisingMonitor.onAdClosed += (adType) => {
			advertisingLog("[ADVERTISING] onAdClosed " + adType);
			if (adType != default(VALVATOR.AdType)) {
				clearFlagForAdType(ref m_ShowingFlags, adType);
				// we seem to de-allocate textures just fine. but re-allocating the same intern them doesn't seem to work, 
				// even when the memory seems to be fine. so, we just wait until we've finished showing an advert before we re-cache.
				m_AdCacheTime[(int)adType] = m_OnSuccessRecacheTime;
			}
		};
		// Maps the pending reward item to an analytics action name and a reward method; an
		// unmatched item leaves a no-op action and sends no event.
		advertisingMonitor.onRewardedVideoCompleted += (providerId) => {
			advertisingLog("[ADVERTISING] onRewardedVideoCompleted");

			var eventData = new Dictionary<string, string>();
			if (providerId != null) {
				eventData.Add("providerId", providerId);
			}
			var eventJSON = MiniJSON.Json.Serialize(eventData);

			Action newAction = () => {};

			string eventAction = null;
			switch(m_VideoRewardItem) {
				case VideoRewardItem.CHEST_OPEN: {
					eventAction = "open-chest";
					newAction = ChestOpenReward;
					break;
				}
				case VideoRewardItem.CHEST_UPGRADE: {
					eventAction = "upgrade-chest";
					newAction = ChestUpgradeReward;
					break;
				}
				case VideoRewardItem.VIDEO_BUILD_HOUSE: {
					eventAction = "upgrade-house";
					newAction = HouseUpgradeReward;
					break;
				}
				case VideoRewardItem.VIDEO_BUILD_PROPS: {
					eventAction = "upgrade-props";
					newAction = PropsUpgradeReward;
					break;
				}
				case VideoRewardItem.CHANGE_RACE_TYPE: {
					eventAction = "change-race-type";
					newAction = ChangeRaceType;
					break;
				}
			}

			// Check for double award
			if (!m_VideoRewardActionSet) {
				m_VideoRewardAction = newAction;
				m_VideoRewardActionSet = true;
				
				// If the loading page is already gone, the reward runs now. Otherwise it waits in
				// m_VideoRewardAction for OnVideoLoadingTransitionOutComplete. Either way, it
				// becomes a no-op afterwards so it fires only once.
				if (!Main.UIManager.IsPageActive(cPage.ePage.VIDEO_LOADING_SCREEN)) {
					m_VideoRewardAction();
					m_VideoRewardAction = () => {};
				}
			}

			if (eventAction != null) {
				// When a provider id is present, it goes into the event's JSON payload.
				VALVATOR.addEvent("complete", "video-offers", null, eventAction, null, null, null, null, eventJSON, false);
			}
		};

		var crossPromoMonitor = gameObject.AddComponent(typeof(cCrossPromoMonitor)) as cCrossPromoMonitor;
		crossPromoMonitor.onAutoNewsReady += (ready) => {
			advertisingLog("[CROSSPROMO] onAutoNewsReady " + ready);
		};
		// Auto news may become ready after the title screen has appeared; OnAutoNewsReady shows it
		// then if nothing else is busy.
		crossPromoMonitor.onAutoNewsReady += OnAutoNewsReady;
		crossPromoMonitor.onManualNewsReady += (ready) => {
			advertisingLog("[CROSSPROMO] onManualNewsReady " + ready + " imageFilePath: " + VALVATOR.getManualNewsImageFilePath());
		};
		crossPromoMonitor.onAutoNewsClosed += () => {
			advertisingLog("[CROSSPROMO] onAutoNewsClosed");
			OnNewsEnded(CrossPromoType.AUTO);
		};
		crossPromoMonitor.onManualNewsClosed += () => {
			advertisingLog("[CROSSPROMO] onManualNewsClosed");
			OnNewsEnded(CrossPromoType.MANUAL);
		};

		// The banner helper receives the inspector page arrays as they stand at Awake.
		Banners = new cBanners(new cBannerAdHelper(m_PagesWithBannerAds, m_PagesBlockingBannerAds, advertisingMonitor), new cUpdateBannerHelper());
	}
	
	public void ShowInterstitial(string transitionFrom, string transitionTo)
	{
		// Special cases for not showing interstitial on transition. However, these transitions will probably instigate further transitions which will deal with it (and check to see if they can show instead).
		if (m_JustCompletedBuild)
		{
			m_JustCompletedBuild = false;
			return;
		}
		if (transitionFrom == "ALLOW_NOTIFICATIONS_SCREEN" || transitionFrom == "RATE_ME_SCREEN") return;

		m_IsOnTitleScreen = transitionTo == "TITLE_SCREEN" || transitionTo == "TITLE_FTUE_SCREEN";
		
		// noAds being true lets the interstitial show. It stays true only if the player hasn't
		// purchased, the backend config is ready and NumberOfRaces has reached the configured
		// minimum; a minimum of 3 with 2 races sets it false.
		var noAds = true;
		if (Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_PURCHASED))
		{
			noAds = false;
		}
		// if the config is there, do the check, else we obey the app's default, don't advert.
		if (Main.SDKManager.BackendConfigurationReady)
		{
			var imConfig = lookupDictionary(Main.SDKManager.ApplicationConfig, INTERSTITIAL_MANAGER_KEY);
			if (Main.SaveDataPlayer.NumberOfRaces < lookupMinRacesBeforeInterstitial(imConfig))	
			{
				noAds = false;
			}
		}
		else
		{
			noAds = false;
		}

		// On a title page, ready auto news wins over an interstitial and is shown whatever the
		// purchase state.
		if (m_IsOnTitleScreen && VALVATOR.isAutoNewsReady())
		{
			ShowAutoNews();
		}
		else if (noAds)
		{
			VALVATOR.showInterstitial(transitionFrom, transitionTo);
		}
	}
	
	private void OnAutoNewsReady(bool ready)
	{
		if (ready && m_IsOnTitleScreen && VALVATOR.isAutoNewsReady() && !IsBusy)
		{
			ShowAutoNews();
		}
	}
	
	private void ShowAutoNews()
	{
		OnShowNews(CrossPromoType.AUTO);
		m_ShowAutoNewsFuture = VALVATOR.showAutoNews();
		m_HaveShowNewsFuture = true;
	}
	
	/// <summary>
	/// A missing config or key gives 0, meaning no minimum. The stored value is unboxed as a long
	/// and capped at int.MaxValue before the cast.
	/// </summary>
	private static int lookupMinRacesBeforeInterstitial (Dictionary<string, object> imConfig)
	{
		object lookupObj;
		if (imConfig != null && imConfig.TryGetValue("mRT", out lookupObj))
		{
			long minRaces = (long)lookupObj;
			if (minRaces < int.MaxValue)
			{
				return (int)minRaces;
			}
			return int.MaxValue;
		}
		return 0;
	}

	/// <summary>
	/// Needs ready backend config and a loaded rewarded ad. When a cap section exists, neither the
	/// overall cap nor this reward's own cap (if configured) may be reached; with no cap section
	/// there is no cap.
	/// </summary>
	public bool IsReadyToShowRewardedVideo(VideoRewardItem rewardItem)
	{
		if (!Main.SDKManager.BackendConfigurationReady) return false;
		if (Main.SDKManager.ApplicationConfig == null) return false;
		
		if (!m_AdReady[(int)VALVATOR.AdType.REWARDED]) return false;

		var rvConfig = lookupDictionary(Main.SDKManager.ApplicationConfig, REWARDED_VIDEO_CAP_KEY);
		if (rvConfig != null) {
			if (m_RewardedVideoJournal.IsCapReached(REWARDED_VIDEO_CAP_KEY, rvConfig)) {
				return false;
			}

			var capKey = getRewardedVideoCapKey(rewardItem);
			var capConfig = lookupDictionary(rvConfig, capKey);
			if (capConfig != null && m_RewardedVideoJournal.IsCapReached(capKey, capConfig)) {
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Stores the item and resets the reward guard; the SDK show waits until the loading page
	/// finishes its transition in.
	/// </summary>
	public void ShowRewardedVideo(VideoRewardItem rewardItem)
	{
		m_VideoRewardItem = rewardItem;

		m_VideoRewardActionSet = false;
		m_VideoRewardAction = () => {};

		Main.UIManager.ShowPage(cPage.ePage.VIDEO_LOADING_SCREEN);
	}
	
	public void ReturningFromCompletedBuild()
	{
		m_JustCompletedBuild = true;
	}

	public void OnVideoLoadingTransitionInComplete()
	{
		// Might be cached already, force to re-fetch
		m_AdReady[(int)VALVATOR.AdType.REWARDED] = false;

		// Marks the rewarded ad as anticipated and restarts the timeout, so Update can drop the
		// loading page if the SDK never reports a show; input is blocked through the AdFramework
		// blocker.
		setFlagForAdType(ref m_AnticipatingFlags, VALVATOR.AdType.REWARDED);
		PrepareTimeout();
		PrepareInputBlocking();
		VALVATOR.showRewardedVideoAd();
	}

	public void OnVideoLoadingTransitionOutComplete()
	{
		// Runs a reward held back by the completion callback, then swaps in a no-op so closing the
		// page again grants nothing.
		m_VideoRewardAction();
		m_VideoRewardAction = () => {};
	}
	
	private void ChestOpenReward()
	{
		// Each reward applies only if its page is still active, so a reward that arrives after the
		// player left that page is dropped.
		if (Main.UIManager.IsPageActive(cPage.ePage.CHESTS_SCREEN))
		{
			Main.ChestsScreen.OpenFreeChest();
		}
	}
	
	private void ChestUpgradeReward()
	{
		if (Main.UIManager.IsPageActive(cPage.ePage.CHEST_REWARD_SCREEN))
		{
			Main.ChestRewardScreen.UpgradeChest();
		}
	}
	
	private void HouseUpgradeReward()
	{
		if (Main.UIManager.IsPageActive(cPage.ePage.BUILD_SCREEN))
		{
			Main.IslandManager.RewardWithHouseUpgrade();
		}
	}
	
	private void PropsUpgradeReward()
	{
		if (Main.UIManager.IsPageActive(cPage.ePage.BUILD_SCREEN))
		{
			Main.IslandManager.RewardWithPropsUpgrade();
		}
	}
	
	private void ChangeRaceType()
	{
		if (Main.UIManager.IsPageActive(cPage.ePage.RACE_TYPE_POP_UP_SCREEN))
		{
			Main.RaceTypeScreen.RefreshType();
		}
	}
	
	public void ShowManualNews()
	{
		OnShowNews(CrossPromoType.MANUAL);
		m_ShowManualNewsFuture = VALVATOR.showManualNews();
		m_HaveShowNewsFuture = true;
	}
	
	public void Update()
	{
		if (m_AnticipatingFlags != 0) {
			// Uses unscaled time because soft pause sets timeScale to 0. After m_ShowAdvertTimeout
			// seconds with no show callback, all anticipation is dropped and the rewarded loading
			// page is hidden.
			m_fTimeout += Time.unscaledDeltaTime;
			if (m_fTimeout > m_ShowAdvertTimeout) {
				if (testFlagForAdType(m_AnticipatingFlags, VALVATOR.AdType.REWARDED))
				{
					Main.UIManager.HidePage(cPage.ePage.VIDEO_LOADING_SCREEN);
				}
				m_AnticipatingFlags = 0;
			}
		}
		
		if (!IsBusy)
		{
			// Only rewarded ads are fetched here, and only when nothing is showing or anticipated.
			UpdateFetch(VALVATOR.AdType.REWARDED);
		}
		
		if (m_HaveShowNewsFuture)
		{
			if (m_ShowAutoNewsFuture != null && m_ShowAutoNewsFuture.IsDone)
			{
				// A false result is treated like a close callback, so the news showing bit doesn't
				// stay set.
				if (!m_ShowAutoNewsFuture.Result)
				{
					OnNewsEnded(CrossPromoType.AUTO);
				}
				m_ShowAutoNewsFuture = null;
			}
			
			if (m_ShowManualNewsFuture != null && m_ShowManualNewsFuture.IsDone)
			{
				if (!m_ShowManualNewsFuture.Result)
				{
					OnNewsEnded(CrossPromoType.MANUAL);
				}
				m_ShowManualNewsFuture = null;
			}
			m_HaveShowNewsFuture = m_ShowAutoNewsFuture != null || m_ShowManualNewsFuture != null;
		}
	}
	
	private void PrepareTimeout()
	{
		m_fTimeout = 0f;
	}
	
	private void PrepareInputBlocking()
	{
		Main.InputManager.SetInputBlockerActive(cInputManager.InputBlocker.AdFramework, true);
	}
	
	private void OnShowNews(CrossPromoType crossPromoType)
	{
		setFlagForAdType(ref m_ShowingFlags, crossPromoType);
		updateSoftPause();
		PrepareInputBlocking();
	}
	
	private void OnNewsEnded(CrossPromoType crossPromoType)
	{
		clearFlagForAdType(ref m_SoftPauseFlags, crossPromoType);
		clearFlagForAdType(ref m_ShowingFlags, crossPromoType);
		updateSoftPause();
	}

	private void UpdateFetch(VALVATOR.AdType adType)
	{
		var ord = (int)adType;
		if (
			Main.SDKManager.BackendConfigurationReady &&
			!m_AdReady[ord] &&
			! testFlagForAdType(m_ShowingFlags, adType) &&
			! testFlagForAdType(m_FetchingFlags, adType)) 
		{
			// The countdown drops by each frame's unscaled delta until it is no larger than one
			// frame's delta, and then the fetch starts; a 5 s fail delay at 60 fps takes about 300
			// frames. Fetching starts only when config is ready and the ad isn't ready, showing or
			// already being fetched.
			if (Time.unscaledDeltaTime >= m_AdCacheTime[ord]) {
				m_AdCacheTime[ord] = 0f;

				setFlagForAdType(ref m_FetchingFlags, adType);
				switch (adType) {
					case VALVATOR.AdType.REWARDED:
					{
						VALVATOR.fetchRewardedVideoAd();
					}
					break;
				}
			}
			else {
				m_AdCacheTime[ord] -= Time.unscaledDeltaTime;
			}
		}
	}

	private void advertisingLog(string message)
	{

	}

	private void setFlagForAdType(ref short flags, VALVATOR.AdType adType)
	{
		// AdType values map to bits counting up from bit 0.
		flags |= (short)(1 << (int)adType);
	}
	
	private void clearFlagForAdType(ref short flags, VALVATOR.AdType adType)
	{
		flags &= (short)~(1 << (int)adType);
	}
	
	private bool testFlagForAdType(short flags, VALVATOR.AdType adType)
	{
		return (flags & (short)(1 << (int)adType)) != 0;
	}
	
	private void setFlagForAdType(ref short flags, CrossPromoType crossPromoType)
	{
		// AUTO and MANUAL sit at bits 8 and 9, above the ad-type bits in the same mask.
		flags |= (short)(1 << (8 + (int)crossPromoType));
	}
	
	private void clearFlagForAdType(ref short flags, CrossPromoType crossPromoType)
	{
		flags &= (short)~(1 << (8 + (int)crossPromoType));
	}

	private void updateSoftPause() {
		// timeScale 0 freezes scaled-time gameplay, and AudioListener.pause silences audio, while
		// any soft-pause bit is set.
		Time.timeScale = (m_SoftPauseFlags != 0) ? 0 : 1;
		AudioListener.pause = !(m_SoftPauseFlags == 0);
	}

	/// <summary>
	/// Returns null when the key is missing or its value isn't a dictionary; container itself must
	/// not be null.
	/// </summary>
	private static Dictionary<string, object> lookupDictionary (Dictionary<string, object> container, string key)
	{
		object lookupObj;
		container.TryGetValue(key, out lookupObj);
		return lookupObj as Dictionary<string, object>;
	}
	
	/// <summary>
	/// House and props rewards share one cap key, so views of either count against the same cap; an
	/// unlisted item gives null.
	/// </summary>
	private static string getRewardedVideoCapKey (VideoRewardItem rewardItem)
	{
		string key = null;
		switch (rewardItem) {
			case VideoRewardItem.CHEST_OPEN:
				key = "cOC";
				break;
			case VideoRewardItem.CHEST_UPGRADE:
				key = "cUC";
				break;
			case VideoRewardItem.VIDEO_BUILD_HOUSE:
			case VideoRewardItem.VIDEO_BUILD_PROPS:
				key = "vBC";
				break;
			case VideoRewardItem.CHANGE_RACE_TYPE:
				key = "cRT";
				break;
		}
		return key;
	}
}
