/*
 * Runs the settings page, where each toggle is an Image whose enabled flag shows the on state.
 * OnEnable loads saved settings and platform state into those images, shows only the panels that
 * apply and recolours the visible panels. The toggle handlers flip an image and mostly persist or
 * apply it at once, but quality is applied and the game saved only in OnDisable. A
 * push-notification event is subscribed in OnEnable and removed in OnDisable, and its callback is
 * what updates the notifications image.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRex.ZendeNor;
using PrilaNia;

public class cSettingsScreen : MonoBehaviour, IAwake
{
	public GameObject m_iOSLogin;
	public GameObject m_AndroidLogin;
	public TMPro.TextMeshProUGUI m_iOSLoginButton;
	public TMPro.TextMeshProUGUI m_AndroidLoginButton;

	public GameObject m_AdsPanel;
	public GameObject m_GDPRConsentPanel;
	public GameObject m_CountryPanel;
	public GameObject m_ChangeNamePanel;
	public GameObject m_RestorePurchases;
	public GameObject m_CouponPanel;
	public GameObject m_FPSPanel;
	public GameObject m_PrerenderedOceanPanel;

	public ScrollRect m_ScrollRect;
	
	[Header("Toggles")]
	public Image m_Facebook;
	public Image m_Music;
	public Image m_Sound;
	public Image m_Reminders;
	public Image m_Quality;
	public Image m_Ads;
	public Image m_Notifications;
	public Image m_FPS;
	public Image m_PrerenderedOcean;

	[Header("Panel Colouring")]
	public UnityEngine.UI.VerticalLayoutGroup m_PanelGroup;
	public Material m_PanelMaterialOdds;
	public Material m_PanelMaterialEvens;

	/// <summary>
	/// True from OnEnable until OnTransitionInEnded; while it is set, Update holds the scroll view
	/// at the top, where 1 is the top of the range.
	/// </summary>
	bool m_bTransitioningIn;
	bool m_PrerenderedOceanWasEnabled;

	string m_ContactURL = "http://publisher.example/contact/android/";
	string m_EULAURL = "http://publisher.example/eula/";

	public void OnAwake()
	{
		Main.SettingsScreen = this;

		Main.ClassInitialised(this);
	}

	private void OnEnable()
	{
		m_bTransitioningIn = true;

		Main.PlayerSettings.LoadCountryNames();

		// The saved flags record that audio is disabled, so the on image is their negation.
		m_Music.enabled = !Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO);
		m_Sound.enabled = !Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX);
		m_Quality.enabled = Main.QualityManager.GetQualityLevel() == cQualityManager.eQuality.HIGH;

		m_FPSPanel.SetActive(false);

		// pre-rendered ocean option
		if (Main.QualityManager.OfferPrerenderedOcean())
		{
			m_PrerenderedOceanPanel.SetActive(true);
			m_PrerenderedOcean.enabled = Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_PRERENDERED_OCEAN);
			m_PrerenderedOceanWasEnabled = m_PrerenderedOcean.enabled;
		}
		else
			m_PrerenderedOceanPanel.SetActive(false);
		

		// The ads panel appears only for users past the age gate who need no consent prompt. Those
		// who need consent get the consent panel instead, and everyone else sees neither.
		if (VALVATOR.didUserPassAgeGate())
		{
			// handle flow for GDPR consent
			if (VALVATOR.isGdprConsentRequired())
			{
				m_AdsPanel.SetActive(false);
				m_GDPRConsentPanel.SetActive(true);
			}
			else
			{
				m_Ads.enabled = VALVATOR.isAdTrackingDisabled();
				m_AdsPanel.SetActive(true);
				m_GDPRConsentPanel.SetActive(false);
			}
		}
		else
		{
			m_AdsPanel.SetActive(false);
			m_GDPRConsentPanel.SetActive(false);
		}

		m_ChangeNamePanel.SetActive(Main.PlayerSettings.ChangeNameAvailable);
		m_CountryPanel.SetActive(Main.PlayerSettings.CanChooseCountry);

		if (m_RestorePurchases != null)
			m_RestorePurchases.SetActive(false);

		// The coupon entry panel is offered only while no coupon reward is queued; a queued reward
		// is handled in Update instead.
		if (Main.CouponHelper.CouponEntryAvailable && Main.CouponHelper.GetFirstQueuedReward() == null)
		{
			m_CouponPanel.SetActive(true);
		}
		else
			m_CouponPanel.SetActive(false);

		// Shading runs after every panel's visibility is set, because it alternates colours over
		// active panels only.
		RefreshPanelShading();

		m_Notifications.enabled = VALVATOR.isRegisteredForPush();
		cPushMonitor theMonitor = Main.SDKManager.GetComponent<cPushMonitor>();
		// This is paired with the removal in OnDisable; without that removal, each reopening would
		// add another handler.
		theMonitor.onSubscribedToPushNotifications += OnSubscribedToPushNotifications;

		cVersionAndUDIDDisplay.g_ShowUDID = false;
	}

	public void OnTransitionInEnded()
	{
		m_bTransitioningIn = false;
	}

	public void Update()
	{
		if (m_bTransitioningIn)
		{
			m_ScrollRect.verticalNormalizedPosition = 1;
		}

		bool thisClass = false;
		// The non-short-circuit |= runs both helpers every frame, and the coupon hand-off below
		// waits until both return false.
		thisClass |= Main.IAPHelper.UpdatePurchaseStartingScreen();
		thisClass |= Main.CouponHelper.UpdateCouponConversionScreen();

		if (!thisClass)
		{
			cPage settingsPage = Main.UIManager.TryGetPage(cPage.ePage.SETTINGS_SCREEN);

			if (!settingsPage.IsInTransition())
			{
				// Once a coupon reward is queued and the page is settled, the coupon popup and
				// settings both close and the game manager's coupon-presentation handler is
				// called.
				if (Main.CouponHelper.CouponEntryAvailable && Main.CouponHelper.GetFirstQueuedReward() != null)
				{
					Main.UIManager.HidePage(cPage.ePage.COUPON_ENTRY_POPUP_SCREEN);
					Main.UIManager.HidePage(cPage.ePage.SETTINGS_SCREEN);
					Main.GameManager.SettingsClosedForCouponPresentation();
				}
			}
		}
	}

	public void Login()
    {
        if (cNativeSocial.Agent.IsLoggedIn())
            cNativeSocial.Agent.DoLogOutButtonAction();
        else
            cNativeSocial.Agent.DoLogInButtonAction();
    }

	public void ToggleFacebook()
	{
		m_Facebook.enabled = !m_Facebook.enabled;
	}

	public void ToggleMusic()
	{
		bool value = !m_Music.enabled;

		m_Music.enabled = value;

		// The setting is stored inverted, so turning music on saves "disabled" as false.
		Main.SaveDataPlayer.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO, !value);

		Main.AudioManager.ToggleMusicGlobal(value);
	}

	public void ToggleSound()
	{
		bool value = !m_Sound.enabled;

		m_Sound.enabled = value;
		Main.SaveDataPlayer.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX, !value);

		Main.AudioManager.ToggleSoundsGlobal(value);
	}

	public void ToggleFPS()
	{
		bool value = !m_FPS.enabled;
		m_FPS.enabled = value;

		Main.SaveDataPlayer.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_FPS, !value);

		Main.UIManager.HidePage(cPage.ePage.FRAMERATE_OVERLAY_SCREEN);
	}

	public void TogglePrerenderedOcean()
	{
		bool value = !m_PrerenderedOcean.enabled;
		m_PrerenderedOcean.enabled = value;

		Main.SaveDataPlayer.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_PRERENDERED_OCEAN, value);
	}

	public void ToggleReminders()
	{
		m_Reminders.enabled = !m_Reminders.enabled;
	}

	public void ToggleQuality()
	{
		m_Quality.enabled = !m_Quality.enabled;
	}

	public void ToggleAds()
	{
		// The assignment flips the image and passes its new value, so an enabled image means ad
		// tracking is disabled.
		VALVATOR.disableAdTracking(m_Ads.enabled = !m_Ads.enabled);
	}

	public void ToggleNotifications()
	{
		// The image is not changed here; OnSubscribedToPushNotifications updates it when the push
		// monitor raises its event. When offline, the connection page is shown instead.
		if (VALVATOR.isOnline())
		{
			if (VALVATOR.isRegisteredForPush())
			{
				VALVATOR.unsubscribeToPushNotifications();
			}
			else
			{
				VALVATOR.subscribeToPushNotifications();
			}
		}
		else
		{
			Main.UIManager.ShowPage(cPage.ePage.INTERNET_CONNECTION_SCREEN);
		}
	}

	public void ShowContact()
	{
		if (VALVATOR.isOnline())
			Application.OpenURL(m_ContactURL);
		else
			Main.UIManager.ShowPage(cPage.ePage.INTERNET_CONNECTION_SCREEN);
	}

	public void ShowEULA()
	{
		// The event is logged before the online check, so it is recorded even when the page cannot
		// open.
		VALVATOR.addEvent("eula-click", "app-features", null, null, null, null, null);

		if (VALVATOR.isOnline())
			Application.OpenURL(m_EULAURL);
		else
			Main.UIManager.ShowPage(cPage.ePage.INTERNET_CONNECTION_SCREEN);
	}

	public void ShowPrivacyPolicy()
	{
		VALVATOR.addEvent("privacy-policy-click", "app-features", null, null, null, null, null);

		if (VALVATOR.isOnline())
		{
			Application.OpenURL(VALVATOR.getPrivacyPolicyURL());
		}
		else
			Main.UIManager.ShowPage(cPage.ePage.INTERNET_CONNECTION_SCREEN);
	}

	private void OnDisable()
	{
		// Stop Listening To Broadcast
		if (Main.SDKManager != null)
		{
			cPushMonitor theMonitor = Main.SDKManager.GetComponent<cPushMonitor>();
			theMonitor.onSubscribedToPushNotifications -= OnSubscribedToPushNotifications;
		}

		// The quality toggle is applied only here, and only when it differs from the current
		// level. The game is then saved on every close.
		cQualityManager.eQuality q = m_Quality.enabled ? cQualityManager.eQuality.HIGH : cQualityManager.eQuality.LOW;
		if (q != Main.QualityManager.GetQualityLevel())
		{
			Main.QualityManager.SetQualityLevel(q);
		}

		Main.SaveDataManager.SaveGame();
	}

	void RefreshPanelShading()
	{
		int count = m_PanelGroup.transform.childCount;

		// Only active children with an Image using one of the two panel materials are counted, and
		// the first counted one gets the odd material. For example, active A, inactive B and
		// active C give A the odd material and C the even one.
		int theMaterialOrder = 1;
		for (int index = 0; index < count; ++index)
		{
			Transform childTransform = m_PanelGroup.transform.GetChild(index);

			if (childTransform.gameObject.activeSelf)
			{
				var imageComponent = childTransform.gameObject.GetComponent<Image>();

				if (imageComponent != null)
				{
					if ((imageComponent.material == m_PanelMaterialOdds) || (imageComponent.material == m_PanelMaterialEvens))
					{
						if ((theMaterialOrder & 1) == 1)
							imageComponent.material = m_PanelMaterialOdds;
						else
							imageComponent.material = m_PanelMaterialEvens;

						theMaterialOrder++;
					}
				}
			}
		}
	}
	void OnSubscribedToPushNotifications(bool bSubscribed)
    {
		m_Notifications.enabled = bSubscribed;
	}
}
