/*
 * Connects the game to the backend SDK. Awake registers crash reporting, creates the IAP, coupon,
 * screen event, cloud save and player settings helpers in Main, and routes the user state
 * monitor's responses to the cloud save manager and the coupon helper. GameIsWaking adds
 * configuration and push monitors. When configuration arrives, the bundled JSON config is overlaid
 * with the cloud copy, and the IAP, tweakables, CDN and banner managers are told. On error the
 * config is cleared and they are told to fall back. GameWillBeWiped removes those monitors and
 * stops IAP.
 */
using UnityEngine;
using System.Collections.Generic;
using PrilaNia;

using MiniJSON;
//--------------------------------------------------------------------------------------------------

public class cSDKManager : MonoBehaviour
{

/// <summary>
/// False until the backend reports ready, and set back to false on a configuration error.
/// </summary>
private bool m_bBackendConfigurationReady = false;
/// <summary>
/// Merged configuration; null before the first ready event and after any error.
/// </summary>
private Dictionary< string, object > m_ApplicationConfig;
//--------------------------------------------------------------------------------------------------
public bool BackendConfigurationReady
{
get {
	return m_bBackendConfigurationReady;
}
}
//--------------------------------------------------------------------------------------------------
public Dictionary< string, object > ApplicationConfig
{
get {
	return m_ApplicationConfig;
}
}

//--------------------------------------------------------------------------------------------------
void Awake()
{
Main.SDKManager = this;
Main.ClassInitialised( this );

	// Register for crash reporting
	VALVATORCrashReporting.RegisterForExceptions();

	// Created in Awake because Update and GameIsWaking dereference these through Main.
	Main.IAPHelper = new cIAPHelper();
	Main.CouponHelper = new cCouponHelper();
	Main.ScreenEventHelper = new cScreenEventHelper();
	Main.SaveHelper = new cCloudSaveHelper();

	Main.PlayerSettings = new cPlayerSettingsHelper();
	Main.PlayerSettings.Start();

	cUserStateMonitor userStateMonitor = gameObject.AddComponent( typeof( cUserStateMonitor ) ) as cUserStateMonitor;
	// Callbacks look up the manager through Main on each call, so they reach whichever instance is
	// registered at that moment.
	userStateMonitor.onResponse += ( int httpCode, string response ) => { Main.CloudSaveDataManager.OnResponse( httpCode, response ); };
	userStateMonitor.onCouponResponse += ( VALVATOR.CouponVerificationStatus status, string payload ) => { Main.CouponHelper.OnResponse( status, payload ); };
}


//--------------------------------------------------------------------------------------------------
// - GAME WAKING UP
public void GameIsWaking()
{
cConfigurationMonitor configureMonitor = gameObject.AddComponent( typeof( cConfigurationMonitor ) ) as cConfigurationMonitor;
// The error path clears the config and IAP packs; the CDN and banner calls pass true here and
// false on the ready path.
configureMonitor.onBackendConfigurationError += () => { 
	m_bBackendConfigurationReady = false;
	m_ApplicationConfig = null;
	Main.IAPHelper.SetIAPuPacks( null );
	Main.CDNManager.UpdateConfigurations( true );
	Main.AdvertsManager.Banners.UpdateAvailable( true );
};
configureMonitor.onBackendConfigurationReady += () => {
	m_bBackendConfigurationReady = true;
	// Merged before the dependent managers are notified, so any of them reading ApplicationConfig
	// sees the new values.
	m_ApplicationConfig = SuperimposeApplicationConfig();
	Main.IAPHelper.SetIAPuPacks( VALVATOR.getIAPuPacks() );
	Main.TweakablesManager.UpdateConfigurations();
	Main.CDNManager.UpdateConfigurations( false );
	Main.AdvertsManager.Banners.UpdateAvailable( false );
};

cPushMonitor pushMonitor = gameObject.AddComponent( typeof( cPushMonitor ) ) as cPushMonitor;
pushMonitor.onRequestPauseGame += ( bool pauseEngine ) => { };
pushMonitor.onSubscribedToPushNotifications += ( bool subscribedState ) => { };

	if( Main.IAPHelper != null ) {
		Main.IAPHelper.Start();
	}
 
}

//--------------------------------------------------------------------------------------------------
public void GameWillBeWiped()
{
	// Removes the monitors GameIsWaking added, so their callbacks stop reaching the managers.
	cConfigurationMonitor configureMonitor = gameObject.GetComponent< cConfigurationMonitor >();
	cPushMonitor pushMonitor = gameObject.GetComponent< cPushMonitor >();

	Destroy( configureMonitor );
	Destroy( pushMonitor );

	if( Main.AdvertsManager != null ) {
		Main.AdvertsManager.Banners.GameWillBeWiped();
	}

	if( Main.IAPHelper != null ) {
		Main.IAPHelper.Stop();
	}
}


//--------------------------------------------------------------------------------------------------
void Update()
{
// Runs every frame; it needs Main.ScreenEventHelper, which Awake sets.
Main.ScreenEventHelper.Timer.update();
	VALVATORCrashReporting.Poll();
}

//--------------------------------------------------------------------------------------------------
void OnDestroy()
{
	// Cleared so that code checking Main.IAPHelper for null stops using it after this object is
	// gone.
	Main.IAPHelper = null;
	Main.PlayerSettings = null;
}
//--------------------------------------------------------------------------------------------------
private Dictionary< string, object> SuperimposeApplicationConfig()
{

	Dictionary< string, object> baseAppConfig;
	
	// Starts from the bundled base JSON; the cloud copy overrides only the keys it contains.
	TextAsset baseConfigAsset = Resources.Load< TextAsset>( "Configurations/AppConfiguration" );
	baseAppConfig = Json.Deserialize(baseConfigAsset.text ) as Dictionary<string, object>;

	Dictionary< string, object> cloudAppConfig = null;

	string cloudBufferAppConfig = VALVATOR.getAppConfiguration();
	if ( !string.IsNullOrEmpty( cloudBufferAppConfig ) ) {
		cloudAppConfig = Json.Deserialize( cloudBufferAppConfig ) as Dictionary< string, object >;
	}

	// The text is already parsed, so the asset can be released.
	Resources.UnloadAsset( baseConfigAsset );

	// Now check for any overrides
	if ( cloudAppConfig != null ) {
		OverlayDictionaryEntries( baseAppConfig, cloudAppConfig );
	}
	return baseAppConfig;
}

//--------------------------------------------------------------------------------------------------
private static void OverlayDictionaryEntries( Dictionary< string, object> dict, Dictionary< string, object> overlay )
{
	// Merges recursively: nested dictionaries on both sides merge key by key, and any other
	// overlay value adds or replaces. For example, base {"ads":{"a":1,"b":2}} with overlay
	// {"ads":{"b":3},"x":4} gives {"ads":{"a":1,"b":3},"x":4}.
	foreach ( KeyValuePair< string, object> kvp in overlay ) {
		if ( dict.ContainsKey( kvp.Key ) ) {
			Dictionary< string, object> dictSub;
			Dictionary< string, object> overlaySub;

			if ( (dictSub = dict[ kvp.Key ] as Dictionary< string, object >) != null &&
				( overlaySub = kvp.Value as Dictionary< string, object >) != null ) {
				OverlayDictionaryEntries(dictSub, overlaySub);
				continue;
			}
			
		}
		// Reached for new keys, or when either side isn't a dictionary; the overlay value then
		// replaces the old one whole, even a scalar over a nested object.
		dict[ kvp.Key] = kvp.Value;
	}			
}
}//class cSDKManager : MonoBehaviour
