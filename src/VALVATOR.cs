using UnityEngine;
using SelmeVex;

/// <summary>
/// JALNERIA SDK Unity integration
///
/// The JALNERIA SDK provides methods for online and offline logging, logging sessions, live analytics, ad tracking, push notifications and UDID to all Unity apps.
/// 
/// All methods in this bridge are mere wrappers around the SDK's native functionality, 
/// with additional parameter and value conversion to support Unity-specific value types.
/// As such, all cross-platform differences are handled in the native SDK.
/// </summary>
public static class VALVATOR
{
	/// <summary>
	/// Android-specific class instances.
	///
	/// These are private and should never be instantiated outside this file.
	///
	/// There exists a matching class in the Android activity source which wraps the native JALNERIA SDK static Java class
	/// VALVATOR.java, adds additional casting,
	/// and exposes the VALVATOR's native functionality to the Unity app.
	/// This class is the main interface to the Android Java VALVATOR class.
	///
	/// The rest of the exposed classes below are static calls, which do not require an object instance.
	/// </summary>
	private static readonly AndroidJavaClass gSDKClass = new AndroidJavaClass("com.renrebex.valvator.VALVATOR");
	/// <summary>
	/// The relay class takes the calls that need extra conversion. Its method names carry the
	/// module they forward to as a prefix, such as "VALVATOR_" or "PurchaseManager_".
	/// </summary>
	private static readonly AndroidJavaClass gRelayClass = new AndroidJavaClass("com.elnerex.o7bridge.RLY");
	public static readonly AndroidJavaClass gUserStateClass = new AndroidJavaClass("com.elnerex.o7bridge.USC");
	public static readonly AndroidJavaClass gPurchaseClass = new AndroidJavaClass("com.elnerex.o7bridge.PRC");
	public static readonly AndroidJavaClass gConfigurationClass = new AndroidJavaClass("com.elnerex.o7bridge.CFC");
	public static readonly AndroidJavaClass gAgeGateClass = new AndroidJavaClass("com.elnerex.o7bridge.AGM");
	public static readonly AndroidJavaClass gAdvertisingClass = new AndroidJavaClass("com.elnerex.o7bridge.ADC");
	public static readonly AndroidJavaClass gCrossPromoClass  = new AndroidJavaClass("com.elnerex.o7bridge.CPC");
	public static readonly AndroidJavaClass gPushClass = new AndroidJavaClass("com.elnerex.o7bridge.PHC");

	/// <summary>
	/// Returns the version of the host (game) application.
	/// </summary>
	/// <returns>
	/// The application version.
	/// If an error occurred or the request could not be fulfilled, this method will return null.
	/// 
	/// On Android this method will return the `versionName` declared in the client's AndroidManifest.
	/// </returns>
	public static string getAppVersion()
	{
        return gRelayClass.CallStatic<string>("VersionInfo_getAppVersion");
	}

	/// <summary>
	/// Returns the version of the embedded JALNERIA SDK code.
	/// </summary>
	/// <returns>
	/// The JALNERIA SDK version.
	/// If an error occurred or the request could not be fulfilled, this method will return null.
	/// </returns>
	public static string getSDKVersion()
	{
        return gRelayClass.CallStatic<string>("VersionInfo_getSDKVersion");
	}

	/// <summary>
	/// Returns the version of the embedded JALNERIA Ads SDK code.
	/// </summary>
	/// <returns>
	/// The JALNERIA Ads SDK version.
	/// If an error occurred or the request could not be fulfilled, this method will return null.
	///
	/// On Android this method will no work properly until Ads SDK is fetched first.
	/// </returns>
	public static string getAdsSDKVersion()
	{
        return gRelayClass.CallStatic<string>("VersionInfo_getAdsSDKVersion");
	}

	/// <summary>
	/// Returns a list of events that should not be sent along non-on-demand events using addEvent and addAndSendEvent.
	/// </summary>
	public static string[] getOnDemandEventsList()
	{
		// The native side returns the list as one serialized string, which is split back into an
		// array here.
		return VALVATORValueConversion.deserializeAsStringArray(
				gRelayClass.CallStatic<string>("VALVATOR_getOnDemandEventsList"));
	}

	/// <summary>
	/// Gets the current ad configuration.
	/// </summary>
	/// <returns>
	/// An object representing the ad configuration returned previously by a successful configuration update.
	/// If an error occurred or the request could not be fulfilled, this method will return null.
	/// 
	/// Note: Consult the documentation for more details on the structure of the returned object.
	/// </returns>
	public static string getAdConfigurationParameters()
	{
		return gSDKClass.CallStatic<string>("getAdConfig");
	}

	/// <summary>
	/// Gets the current app configuration.
	/// </summary>
	/// <returns>
	/// An object representing the app configuration returned previously by a successful configuration update.
	/// If an error occurred or the request could not be fulfilled, this method will return null.
	/// 
	/// Note: Consult the documentation for more details on the structure of the returned object.
	/// </returns>
	public static string getAppConfiguration()
	{
		return gSDKClass.CallStatic<string>("getExtConfig");
	}

	/// <summary>
	/// Gets the current update banner configuration.
	/// </summary>
	/// <returns>
	/// An object representing the save app update banner configuration returned previously by a successful configuration update.
	/// If an error occurred or the request could not be fulfilled, this method will return null.
	///
	/// Note: Consult the documentation for more details on the structure of the returned object.
	/// </returns>
	public static string getUpdateBanner()
	{
		return gSDKClass.CallStatic<string>("getUpdateBanner");
	}

	/// <summary>
	/// Gets the current CDN items configuration.
	/// </summary>
	/// <returns>
	/// An object representing the CDN items configuration returned previously by a successful configuration update.
	/// If an error occurred or the request could not be fulfilled, this method will return null.
	/// 
	/// Note: Consult the documentation for more details on the structure of the returned object and the usage of the CDN feature
	///       in general.
	/// </returns>
	public static string getCDNItemsConfiguration()
	{
		return gSDKClass.CallStatic<string>("getCDNItemsConfiguration");
	}

	/// <summary>
	/// Gets the current device's UDID as an MD5 hash
	/// </summary>
	/// <returns>
	/// The MD5 hash as a string containing ASCII characters.
	/// </returns>
	public static string getUDIDHash()
	{
		return gRelayClass.CallStatic<string>("VALVATOR_getUDIDHash");
	}

	/// <summary>
	/// Gets a string containing the Android IAPu packs for the current OS.
	///
	/// The string is a comma seperated list of IAPu pack OS names
	///
	/// The game should forward this list as the "pkg" parameter when calling the 
	/// getIapuProducts API.
	/// </summary>
	/// <returns>
	/// A string containing the IAPu packs identifiers for Android.					 
	/// </returns>
	public static string getIAPuPacks()
	{
		return gSDKClass.CallStatic<string>("getIapuPacks");
	}

	/// <summary>
	/// Returns the URL of the current privacy policy.
	/// </summary>
	/// <returns>
	/// The URL string.
	/// </returns>
	public static string getPrivacyPolicyURL(bool forceDefault = false)
	{
		// The flag is boxed into an object array, so the Java method must take a boolean
		// parameter.
		return gSDKClass.CallStatic<string>("getPrivacyURL", new object[] { forceDefault });
	}

	/// <summary>
	/// Returns whether Privo is supported for the current game
	/// </summary>
	/// <returns>
	/// True if the game is allowed to show Privo
	/// </returns>
	public static bool showPrivo()
	{
		return gSDKClass.CallStatic<bool>("showPrivo");
	}

	/// <summary>
	/// Returns whether eprivacy (consent manager) is supported for the current game
	/// </summary>
	/// <returns>
	/// True if the game is allowed to show eprivacy
	/// </returns>
	public static bool showEprivacy()
	{
		return gSDKClass.CallStatic<bool>("showEprivacy");
	}

	/// <summary>
	/// Gets the device's advertising identifier.
	/// </summary>
	/// <returns>
	/// As string if the request was completed successfully, null otherwise.
	/// A failure can occur if the device has ad tracking disabled.
	/// </returns>
	public static string getDeviceAdvertisingId()
	{
		return gSDKClass.CallStatic<string>("getAdvertisingId");
	}


	/// <summary>
	/// Sends an approved purchase.
	/// </summary>
	/// <param name="productId">
	/// The identifier of the purchased product. Must be in store format.
	/// </param>
	/// <param name="productName">
	/// The purchased product name by which it identifiable within the game. 
	/// This is not to be confused as the store product name.
	/// </param>
	/// <param name="currency">
	/// The currency code of the product's CURRENT value (not the purchased value).
	/// </param>
	/// <param name="quantity">
	/// The current quantity of the purchased product.
	/// </param>
	/// <param name="value">
	/// The value of the purchased product in its lowest denomination (e.g. cents).
	/// </param>
	public static void addEventInAppPurchase(string productId, string productName, string currency, int quantity, int value)
	{
		// The value is sent in the lowest denomination, so 1.99 in a currency with cents is passed
		// as 199.
		gSDKClass.CallStatic(
				"addEventInAppPurchase", productId, productName, currency, quantity, value);
	}

	/// <summary>
	/// Sends an event that an achievement was completed.
	/// </summary>
	/// <param name="achievementId">
	/// The identifier of the achievement that was completed.
	/// </param>
	public static void addEventAchievementComplete(string achievementId)
	{
		gSDKClass.CallStatic("addEventAchievementComplete", achievementId);
	}

	/// <summary>
	/// Sends an event that content was selected.
	/// </summary>
	/// <param name="contentId">
	/// The identifier of the selected content.
	/// </param>
	public static void addEventSelectContent(string contentId)
	{
		gSDKClass.CallStatic("addEventSelectContent", contentId);
	}

	/// <summary>
	/// Sends an event that the player began a tutorial step.
	/// </summary>
	/// <param name="stepId">
	/// The identifier of the tutorial step that was begun.
	/// </param>
	public static void addEventTutorialBegin(string stepId)
	{
		gSDKClass.CallStatic("addEventTutorialBegin", stepId);
	}

	/// <summary>
	/// Sends an event that the player completed a tutorial step.
	/// </summary>
	/// <param name="stepId">
	/// The identifier of the tutorial step that was completed.
	/// </param>
	public static void addEventTutorialComplete(string stepId)
	{
		gSDKClass.CallStatic("addEventTutorialComplete", stepId);
	}

	public static void addEventLevelUp(string levelId)
	{
		gSDKClass.CallStatic("addEventLevelUp", levelId);
	}

	public static void addEventLevelComplete(string levelId)
	{
		gSDKClass.CallStatic("addEventLevelComplete", levelId);
	}

	public static void addEventEarnVirtualCurrency(string currencyId, string gameplayId, int currencyChange, int currencyBalance)
	{
		gSDKClass.CallStatic("addEventEarnCurrency", currencyId, gameplayId, currencyChange, currencyBalance);
	}

	public static void addEventSpendVirtualCurrency(string currencyId, string gameplayId, int currencyChange, int currencyBalance)
	{
		gSDKClass.CallStatic("addEventSpendCurrency", currencyId, gameplayId, currencyChange, currencyBalance);
	}

	/// <summary>
	/// Adds the custom event to be processed for live analytics.
	/// </summary>
	/// <param name="eid">Eid.</param>
	/// <param name="gid">Gid.</param>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="p3">P3.</param>
	/// <param name="p4">P4.</param>
	/// <param name="p5">P5.</param>
	/// <param name="isOnDemand">If set to <c>true</c> is on demand.</param>
	public static void addEvent(string eid, string gid, string p1 = null, string p2 = null, long? p3 = null, long? p4 = null, string p5 = null, long? res = null, string data = null, bool isOnDemand = false)
	{
		// The native side has no nullable longs. The bits mark which of p3, p4 and res carry a
		// real value. For example, p3=5, p4=null and res=7 give 0x1|0x4 = 5. The native side must
		// then ignore v4, which is sent as 0.
		int validParams = (p3.HasValue ? 0x1 : 0) | (p4.HasValue ? 0x2 : 0) | (res.HasValue ? 0x4 : 0);

		// A missing value becomes 0. Only the validParams bit tells it apart from a real 0.
		long v3 = p3.HasValue ? p3.Value : 0;
		long v4 = p4.HasValue ? p4.Value : 0;
		long vres = res.HasValue ? res.Value : 0;

		gRelayClass.CallStatic("VALVATOR_addEvent", validParams, eid, gid, p1, p2, v3, v4, p5, vres, data, isOnDemand);
	}

	/// <summary>
	/// Adds the custom event to be processed for live analytics. Sends the event immediately.
	/// </summary>
	/// <param name="eid">Eid.</param>
	/// <param name="gid">Gid.</param>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="p3">P3.</param>
	/// <param name="p4">P4.</param>
	/// <param name="p5">P5.</param>
	/// <param name="isOnDemand">If set to <c>true</c> is on demand.</param>
	public static void addAndSendEvent(string eid, string gid, string p1 = null, string p2 = null, long? p3 = null, long? p4 = null, string p5 = null, long? res = null, string data = null, bool isOnDemand = false)
	{
		// Same bit layout as addEvent: 0x1 for p3, 0x2 for p4, 0x4 for res. Both methods must keep
		// it in step with the native side.
		int validParams = (p3.HasValue ? 0x1 : 0) | (p4.HasValue ? 0x2 : 0) | (res.HasValue ? 0x4 : 0);

		long v3 = p3.HasValue ? p3.Value : 0;
		long v4 = p4.HasValue ? p4.Value : 0;
		long vres = res.HasValue ? res.Value : 0;

		gRelayClass.CallStatic("VALVATOR_addAndSendEvent", validParams, eid, gid, p1, p2, v3, v4, p5, vres, data, isOnDemand);
	}

	/// <summary>
	/// Enable the SDK to retrieve a previously stored remote state or trigger a new State Exchange.
	///
	/// This method enables the SDK to retrieve a remote state that was stored previously, 
	/// restore it on the device and overwrite the local user state, if such a stored state exists server-side and can be associated with a UDID.
	/// The result is reported through the user state monitor.
	///
	/// endpoint:				      The HTTP endpoint of the service.
	/// signatureMagic:			  The shared secret between server and app.
	/// forceOverwriteMode:    The overwriting mode to use.
	/// payloadString:   The app specific payload.
	/// </summary>
	public static void restoreStateForApp(string endpoint, string signatureMagic, string forceOverwriteMode, string payloadString)
	{
		gUserStateClass.CallStatic("restoreStateForApp", endpoint, signatureMagic, forceOverwriteMode, payloadString);
	}

	/// <summary>
	/// Attempts to verify coupon
	/// The method communicates with the JALNERIA Redemption Service to verify that the provided coupon is valid.
	/// Once the verification is completed (either successfully or not) a UserStateStatus event will be dispatched with the
	/// result of this operation.
	///
	/// code:							    -? The coupon code
	/// signatureMagic:			-? The shared secret between the app and the JALNERIA Redemption Service
	/// </summary>
	public static void redeemCoupon(string code, string signatureMagic)
	{
		gUserStateClass.CallStatic("redeemCoupon", code, signatureMagic);
	}

	/// <summary>
	/// Enables the developer to query for the availability of buying. 
	/// On Android, it will determine the availability of Google Play. 
	///
	/// parameter iap_ids: The array of product IDs to check for in-app purchase availability.
	/// </summary>
	public static void checkBillingSupported(string[] iap_ids)
	{
		// The array crosses JNI as a single serialized string, not as a Java array.
		string serialized_ids = VALVATORValueConversion.serializeStringArray(iap_ids);
		gRelayClass.CallStatic("PurchaseManager_checkBillingSupported", serialized_ids);
	}

	//! Use ONLY for testing!  This function will CONSUME ALL available products for your user.
	public static void consumeDebug()
	{
		gPurchaseClass.CallStatic("consumeDebug");
	}

	/// Gets the current availability of in-app purchasing.
	/// Must be preceded by a call to "checkBillingSupported". 
	///
	/// parameter True, if purchasing is available.
	public static bool purchasingAvailable()
	{
		// Only meaningful after checkBillingSupported has run.
		return gRelayClass.CallStatic<bool>("PurchaseManager_isBillingAvailable");
	}

	/// Starts the purchase of the given product.
	/// Returns true if the purchase was started.
	public static bool startPurchasing(string productId)
	{
		return gRelayClass.CallStatic<bool>("PurchaseManager_buy", productId);
	}

	/// Does nothing on Android, as any restorations will be sent automatically in the form of a signed purchase after reinstall
	public static void restorePurchases()
	{
	}
	
	public static string getPrice(string productId)
    {
        return gRelayClass.CallStatic<string>("PurchaseManager_getPrice", productId);
    }
	
	/// Appends a product to the current Purchase's consume list -> to be consumed upon Purchase Validation.
	///
	/// productId: the ID of the product to consume.
	public static void consume(string productId)
	{
		gPurchaseClass.CallStatic("consume", productId);
	}

	/// Gets whether a product is a consumable.
	///
	/// productId: the ID of the product to query as a consumable.
	/// returns true if the product is a consumable.
	/// 
	public static bool isConsumable(string productId)
	{
		return gRelayClass.CallStatic<bool>("PurchaseManager_isConsumable", productId);
	}

	/// Gets whether a product is a subscription.
	///
	/// productId: the ID of the product to query as a subscription.
	/// returns true if the product is a subscription.
	/// 
	public static bool isSubscription(string productId)
	{
		return gRelayClass.CallStatic<bool>("PurchaseManager_isSubscription", productId);
	}

	/// <summary>
	/// Opens the rate-this-app dialog on the UI thread.
	/// </summary>
	public static SelmeVex.Future openRateThisApp()
	{
		// Post returns at once. The Future becomes done only after the UI thread has run the call.
		return SelmeVex.UiThreadFuture.Post(() => 
			{ 
				gRelayClass.CallStatic("VALVATOR_openRateThisApp"); 
			});
	}

	/// <summary>
	/// Disables the ad tracking, marking the environment in a way that no tracking data can be obtained.
	/// </summary>
	/// <param name="disable">
	/// If set to <c>true</c> ad tracking will be disabled, otherwise it will be enabled.
	/// </param>
	public static void disableAdTracking(bool disable)
	{
		// The native flag means "enabled", so the argument is inverted. disable=true sends false.
		gRelayClass.CallStatic("VALVATOR_setAdTrackingEnabledStatus", !disable);
	}

	/// <summary>
	/// Determines whether the ad tracking is enabled or is globally opt out from this time on.
	/// </summary>
	/// <returns>
	/// <c>true</c> if ad tracking is opt out (hence disabled); otherwise, <c>false</c>.
	/// </returns>
	public static bool isAdTrackingDisabled()
	{
		// Inverted for the same reason: a native true means tracking is on, so this returns false.
		return !gSDKClass.CallStatic<bool>("getAdTrackingEnabledStatus");
	}

	/// <summary>
	/// Determines whether the device is connected to a WiFi or cellular network and has internet access.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the device has an active connection to a WiFi or cellular network; otherwise, <c>false</c>.
	/// </returns>
	public static bool isOnline()
	{
		return gRelayClass.CallStatic<bool>("Util_isOnline");
	}

	/// <summary>
	/// Checks if the device is subscribed to push notifications.
	/// </summary>
	/// <returns>
	/// True if the device is subscribed to push notifications, false otherwise.
	/// </returns>
	public static bool isRegisteredForPush()
	{
		// In Android the SDK registers to PUSH automatically when connection to cloud messaging is successfullly received
		return gRelayClass.CallStatic<bool>("VALVATOR_getIsSubscribedToPush");
	}
	
	/// <summary>
	/// Subscribes the device to push notifications.
	/// </summary>
	public static void startSubscribingToPushNotifications()
	{
		// In Android the SDK registers to PUSH automatically when connection to cloud messaging is successfullly recieved
	}
	
	public static SelmeVex.Future subscribeToPushNotifications()
	{
		return SelmeVex.UiThreadFuture.Post(() => 
			{ 
				gPushClass.CallStatic("subscribeToPushNotifications");
			});
	}
	
	public static SelmeVex.Future unsubscribeToPushNotifications()
	{
		return SelmeVex.UiThreadFuture.Post(() => 
						  { 
							gPushClass.CallStatic("unsubscribeToPushNotifications");
						  });
	}


	/// <summary>
	/// Determines whether the age gate is shown.
	/// </summary>
	/// <returns>
	/// The age gate state as reported by the SDK.
	/// </returns>
	public static int mustShowAgeGate()
	{
		// An int is returned, not a bool. The SDK reports a state with more than two values.
		return gRelayClass.CallStatic<int>("VALVATOR_mustShowAgeGate");
	}

	/// <summary>
	/// Determines whether the gender gate is shown.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the gender gate is shown; otherwise, <c>false</c>.
	/// </returns>
	public static bool mustShowGenderGate()
	{
		return gSDKClass.CallStatic<bool>("mustShowGenderGate");
	}

	/// <summary>
	/// Sets the user's gender.
	/// It is useful only when user does not provide gender when gender gate is activated..
	/// </summary>
	public static void setUserGender(VALVATOR.AgeGateGender userGender)
	{
		// The enum is sent as its ordinal: None=0, Male=1, Female=2. Reordering AgeGateGender
		// changes the values the native side receives.
		gRelayClass.CallStatic("VALVATOR_setUserGender", (int)userGender);
	}

	/// <summary>
	/// Sets the user birth year.
	/// It is useful only when user does not provide birth year when age gate is activated.
	/// </summary>
	public static void setUserBirthYear(int usersBirthYear)
	{
		gRelayClass.CallStatic("VALVATOR_setUserBirthYear", usersBirthYear);
	}

	/// <summary>
	/// Determines whole age gate is passed ( gender, age ).
	/// </summary>
	/// <returns>
	/// <c>true</c> if the age gate is passed; otherwise, <c>false</c>.
	/// </returns>
	public static bool didUserPassAgeGate()
	{
		return gSDKClass.CallStatic<bool>("isAgeGatePassed");
	}
	
	/// <summary>
	/// Sets the country code override.
	/// </summary>
	public static void setCountryCodeOverride(string countryCode)
	{
		// This call also ends up sending the country code event when possible (correct country code is provided)
		gRelayClass.CallStatic("VALVATOR_saveCountryAndSendEvent", countryCode);
	}

	/// <summary>
	/// Gets the current country code.
	/// </summary>
	public static string getCurrentCountryCode()
	{
		return gSDKClass.CallStatic<string>("getCountryCode");
	}

	/// <summary>
	/// Determines whether is country code override is enabled.
	/// </summary>
	public static bool mustShowCountryCodeOverrideEnabled()
	{
		return gSDKClass.CallStatic<bool>("isCountryCodeOverrideEnabled");
	}

	/// <summary>
	/// Determines whether the GDPR consent gate is shown.
	/// </summary>
	/// <returns>
	/// The GDPR consent gate state as reported by the SDK.
	/// </returns>
	public static int mustShowGdprConsent()
	{
		// Returns an int state, not a bool, as reported by the SDK.
		return gSDKClass.CallStatic<int>("mustShowGdprConsent");
	}

	/// <summary>
	/// Gets the the GDPR consent gate's chosen user providers.
	/// </summary>
	/// <returns>Json array, eg. "[\"ADF\",\"Liverail\"]" <see cref="VALVATOR.AdType"/></returns>
	public static string getGdprConsentProviders(int fromScreen)
	{
		return gSDKClass.CallStatic<string>("getGdprConsentProviders", fromScreen);
	}

	/// <summary>
	/// Sets the the GDPR consent gate's chosen user providers.
	/// </summary>
	/// <param name="consentList">Json array, eg. "[\"ADF\",\"Liverail\"]" (names of consented providers).</param>
	public static void setGdprConsentProviders(string consentList)
	{
		gSDKClass.CallStatic("setGdprConsentProviders", consentList);
	}

	/// <summary>
	/// Determines if gdpr consent is required for ads
	/// </summary>
	/// <returns><c>true</c> if is GDPR consent required; otherwise, <c>false</c>.</returns>
	public static bool isGdprConsentRequired()
	{
		return gSDKClass.CallStatic<bool>("isGdprConsentRequired");
	}

	/// <summary>
	/// Gets the valid/known country codes as shown by age gate.
	/// </summary>
	/// <returns>Country codes in "ISO 3166-1 alpha-2" format.</returns>
	public static string[] getValidCountryCodes()
	{
		return VALVATORValueConversion.deserializeAsStringArray(gRelayClass.CallStatic<string>("VALVATOR_getValidCountryCodes"));
	}

	/// <summary>
	/// Displays an interstitial ad on the UI thread.
	/// 
	/// DEFINITION: "interstitial" = a FULLSCREEN view that transitions between two parts of a game
	/// </summary>
	public static SelmeVex.Future showInterstitial(string transitionFrom, string transitionTo)
	{
		return SelmeVex.UiThreadFuture.Post(() => 
			{ 
				gSDKClass.CallStatic("showInterstitial", transitionFrom, transitionTo);
			});
	}
	

	/// <summary>
	/// Determines whether can open video gallery java method.
	/// </summary>
	/// <returns><c>true</c> if can open video gallery java method; otherwise, <c>false</c>.</returns>
	public static bool isVideoGalleryAvailable()
	{
		return gRelayClass.CallStatic<bool>("VALVATOR_isVideoGalleryAvailable");
	}
	
	/// <summary>
	/// * Display a Video Gallery ad.
	/// This method should be called upon interaction with
	/// a special "Free Prizes" button. 
	/// </summary>
	public static SelmeVex.Future openVideoGallery(string sourceScreenName)
	{
		// sourceScreenName is not forwarded to the native call.
		return SelmeVex.UiThreadFuture.Post(() => 
			{ 
				gAdvertisingClass.CallStatic("openVideoGallery");
			});
	}

    /// <summary>
    /// Show a Banner Ad (Promobar).
    /// </summary>
    public static SelmeVex.Future showBannerAd()
    {
        return SelmeVex.UiThreadFuture.Post(() =>
            {
                gAdvertisingClass.CallStatic("showBannerAd");
            });
    }

    /// <summary>
    /// Hide the currently displayed banner ad (Promobar).
    /// </summary>
    public static SelmeVex.Future hideBannerAd()
    {
        return SelmeVex.UiThreadFuture.Post(() =>
            {
                gAdvertisingClass.CallStatic("hideBannerAd");
            });
    }

    /// <summary>
    /// Position the banner (Promobar) top or bottom on the screen.
    /// </summary>
    /// <param name="isBottomPositioned"><code>true</code> on bottom , <code>false</code> on top</param>
    public static SelmeVex.Future setBannerBottomPosition(bool isBottomPositioned)
    {
        return SelmeVex.UiThreadFuture.Post(() =>
            {
                gAdvertisingClass.CallStatic("setBannerBottomPosition", isBottomPositioned);
            });
    }

    /// <summary>
    /// Gets the Banner(promobar) Ad height, updated when promobar is shown.
    /// </summary>
    /// <returns>The banner promobar height.</returns>
	public static int getBannerAdHeight()
	{
        return gAdvertisingClass.CallStatic<int>("getBannerAdHeight");
	}

	/// <summary>
    /// Pauses the currently displayed banner ad.
	/// </summary>
	public static SelmeVex.Future pauseBanner()
	{
		return SelmeVex.UiThreadFuture.Post(() => 
			{ 
				gAdvertisingClass.CallStatic("pauseBanner");
			});
	}
	
	/// <summary>
    /// Resumes playback of a paused banner ad.
	/// </summary>
	public static SelmeVex.Future resumeBanner()
	{
		return SelmeVex.UiThreadFuture.Post(() => 
			{ 
				gAdvertisingClass.CallStatic("resumeBanner");
			});
	}
	
	/// <summary>
    /// Fetches a rewarded video ad.
	/// </summary>
	public static SelmeVex.Future fetchRewardedVideoAd()
	{
		return SelmeVex.UiThreadFuture.Post(() => 
			{ 
				gAdvertisingClass.CallStatic("fetchRewardedVideoAd");
			});
	}

	/// <summary>
    /// Plays a rewarded video ad, if it has been previously fetched.
	/// </summary>
	public static SelmeVex.Future showRewardedVideoAd()
	{
		return SelmeVex.UiThreadFuture.Post(() => 
			{ 
				gAdvertisingClass.CallStatic("showRewardedVideoAd");
			});
	}

    /// <summary>
    /// Show the Ads debug menu.
    /// Works only for debug builds.
    /// </summary>
    public static void showAdsDebugMenu()
    {
        gAdvertisingClass.CallStatic("showAdsDebugMenu");
    }

	/// <summary>
    /// JALNERIA Cross Promo API
    /// * Displays an automatic cross promo ad in a fullscreen view.
    /// 
    /// DEFINITION: "automatic cross promo" = a FULLSCREEN announcement that other games (apps) are available
	/// <returns>
	/// Returns true if an auto news ad was shown.
	/// Returns false otherwise.
	/// </returns>
    /// </summary>
    public static SelmeVex.Future<bool> showAutoNews()
    {
        // The generic Post carries the Java return value back through Future<bool>.Result. Reading
        // Result blocks until the UI thread has run the call.
        return SelmeVex.UiThreadFuture<bool>.Post(() => 
            { 
                return gSDKClass.CallStatic<bool>("showAutoNews");
            });
    }

    /// <summary>
    /// JALNERIA Cross Promo API
    /// * Displays a manual cross promo ad in a fullscreen view.
    /// 
	/// DEFINITION: "manual cross promo" = an announcement that other games (apps) are available.
	/// <returns>
	/// Returns true if a manual cross promo ad was shown.
	/// Returns false otherwise.
	/// </returns>
    /// </summary>
    public static SelmeVex.Future<bool> showManualNews()
    {
        return SelmeVex.UiThreadFuture<bool>.Post(() =>
            {
                return gSDKClass.CallStatic<bool>("showManualNews");
            });
    }

    /// <summary>
    /// Get manual news image on sdcard path
    /// </summary>
    public static string getManualNewsImageFilePath()
    {
        return gSDKClass.CallStatic<string>("getManualNewsButtonPath");
    }

    /// <summary>
    /// Get manual news image bitmap file representation
    /// </summary>
    public static byte[] getManualNewsImageRepresentation()
    {
        byte[] result = null;
        // The image bytes come back as a raw Java array object.
        AndroidJavaObject read = gCrossPromoClass.CallStatic<AndroidJavaObject>("readManualNewsImageFile");
        // When the native side returns null, for example when there is no image, this method
        // returns null rather than an empty array.
        if(read != null)
        {
            // Copies the JNI byte array into a managed byte[].
            result = AndroidJNIHelper.ConvertFromJNIArray<byte[]>(read.GetRawObject());
        }
        return result;
    }

	/// <summary>
	/// Determines whether auto news are ready to be shown
	/// </summary>
	/// <returns><c>true</c> if auto news are ready; otherwise, <c>false</c>.</returns>
	public static bool isAutoNewsReady()
	{
		return gSDKClass.CallStatic<bool>("isAutoNewsReady");
	}

	/// <summary>
	/// Determines whether manual news are ready to be shown
	/// </summary>
	/// <returns><c>true</c> if manual news are ready; otherwise, <c>false</c>.</returns>
	public static bool isManualNewsReady()
	{
		return gSDKClass.CallStatic<bool>("isManualNewsReady");
	}


	/// <summary>
	/// Sends the crash report to Live analytics
	/// </summary>
	public static void saveExceptionWithMessage(string message, string stacktrace)
	{
		gRelayClass.CallStatic("VALVATOR_saveAndSendStackTrace", message, stacktrace);
	}

	/// <summary>
	/// Sends logs by e-mail with the given attachments
	/// </summary>
	public static void sendLogs(string recipientEmail, string subject, string body, string[] attachmentPaths)
	{
		// Paths are serialized into one string, the same way as the product IDs in
		// checkBillingSupported.
		string attachments = VALVATORValueConversion.serializeStringArray(attachmentPaths);
		gRelayClass.CallStatic("VALVATOR_sendLogs", recipientEmail, subject, body, attachments);
	}

	/* JALNERIA SDK enums, please note that these need to match what the actual SDK uses for values */
	/// <summary>
	/// Enumerator types for "GENDER"
	/// </summary>          
	public enum AgeGateGender { 
		/// <summary>
		/// Ordinals must match the native SDK values; see setUserGender.
		/// </summary>
		None,
		Male,
		Female
	}

	/// <summary>
	/// Coupon verification statuses. These enumerators are used to determine what type of response was received from
	/// the coupon verification
	/// </summary>        
	public enum CouponVerificationStatus
	{
		/// <summary>
		/// Statuses arrive as ordinals, so this order must match the native SDK.
		/// </summary>
		VERIFIED, /** <summary> Coupon has been verified. It's safe to peform additional actions </summary> **/
		FAIL_MISSING_PARAMETERS, /** <summary> One of the mandatory parameters is missing. Check that the provided coupon code and signature magic are not null or empty </summary> **/
		FAIL_WRONG_SIGNATURE, /** <summary> Coupon code signature does not match the signature on the JALNERIA coupon verification service. Check your shared secret.</summary> **/
		FAIL_COUPON_ALREADY_VERIFIED, /** <summary> The provided coupon has already been used and thus it cannot be used again. Prompt the user to enter a new coupon. </summary> **/
		FAIL_COUPON_DOES_NOT_EXIST, /** <summary> The provided coupon does not exist in the system </summary> **/
	};

	/// <summary>
	/// JALNERIA Ad API
	///
	/// Ad format types.
	/// </summary>
	public enum AdType { BANNER, INTERSTITIAL, REWARDED, VIDEOGALLERY };
}
