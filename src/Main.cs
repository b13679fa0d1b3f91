/*
 * Keeps global static references to the game's managers, screens and save-data components, plus a
 * registry holding one registered object per concrete runtime type. Objects register through
 * ClassInitialised. A second object of an already-registered type replaces the first and logs an
 * error. WipeSaveData first notifies the SDK and country-flag objects that a wipe is coming. It
 * then removes a fixed list of types from the registry, so new instances of those types can
 * register again without that error. The save-data shortcut properties read live from the save
 * components on every access.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class Main
{
	////////////////////////

	public static ElneRex.FatApp FatApp;

	// GameObject scripts
	public static cCamera Camera;
	public static cPhasedRender PhasedRender;

	// Manager scripts -> these are not on GameObjects
	public static cAIManager AIManager;
	public static cUIManager UIManager;
	public static cSDKManager SDKManager;
	public static cIAPHelper IAPHelper;
	public static cCouponHelper CouponHelper;
	public static cDeepLinkManager DeepLinkManager;
	public static cScreenEventHelper ScreenEventHelper;
	public static cCloudSaveHelper SaveHelper;
	public static cShopScreen ShopScreen;
	public static cCDNManager CDNManager;
	public static cIntroScene IntroScene;
	public static cTitleScreen TitleScreen;
	public static cGameManager GameManager;
	public static cRaceManager RaceManager;
	public static cTimeManager TimeManager;
	public static cAudioManager AudioManager;
	public static cInputManager InputManager;
	public static cTrackManager TrackManager;
	public static cPopupManager PopupManager;
	public static cChestsScreen ChestsScreen;
	public static cAgeGateScreen AgeGateScreen;
	public static cResultsScreen ResultsScreen;
	public static cIslandManager IslandManager;
	public static cPickupManager PickupManager;
	public static cObjectPooling ObjectPooling;
	public static ElneRex.cRateMeManager RateMeManager;
	public static cBossBarScreen BossBarScreen;
	public static cAdvertsManager AdvertsManager;
	public static cSettingsScreen SettingsScreen;
	public static cEffectsManager EffectsManager;
	public static cGameplayScreen GameplayScreen;
	public static cQualityManager QualityManager;
	public static cRaceTypeScreen RaceTypeScreen;
	public static ElneRex.SaveData.cSaveDataManager SaveDataManager;
	public static cCountryFlagManager CountryFlags;
	public static cMetagameManager MetagameManager;
	public static cRaceTypeManager RaceTypeManager;
	public static cTitleFTUEScreen TitleFTUEScreen;
	public static cNameEntryScreen NameEntryScreen;
	public static cAnimationManager AnimationManager;
	public static cCharacterManager CharacterManager;
	public static cRaceFinishScreen RaceFinishScreen;
	public static cDailyPlayManager DailyPlayManager;
	public static cChestRewardScreen ChestRewardScreen;
	public static cCelebrationScreen CelebrationScreen;
	public static cTweakablesManager TweakablesManager;
	public static ElneRex.ZendeNor.cGameCenterManager GameCenterManager;
	public static cLeaderboardScreen LeaderboardScreen;
	public static cPlayerSettingsHelper PlayerSettings;
	public static cCouponEntryScreen CouponEntryScreen;
	public static cUpdateBannerScreen UpdateBannerScreen;
	public static cJetskiSelectScreen JetskiSelectScreen;
	public static cNotEnoughGemsPopup NotEnoughGemsPopup;
	public static cLockedIslandScreen LockedIslandScreen;
	public static cMultiplayerManager MultiplayerManager;
	public static ElneRex.UI.cUIBackButtonManager BackButtonManager;
	public static cTextureGenerationManager TexGenManager;
	public static cNotEnoughCoinsPopup NotEnoughCoinsPopup;
	public static ElneRex.ZendeNor.cSocialPlayerManager SocialPlayerManager;
	public static cAIDifficultyManager AIDifficultyManager;
	public static cChestPreviewPopup ChestPreviewPopupScreen;
	public static cCloudSaveDataManager CloudSaveDataManager;
	public static cUnlockedIslandScreen UnlockedIslandScreen;
	public static cTitleTransitionScreen TitleTransitionScreen;
	public static cCharacterSelectScreen CharacterSelectScreen;
	public static cSaveDataComponent_Stats SaveDataComponentStats;
	public static ElneRex.cUserNotificationManager UserNotificationManager;
	public static cSaveDataComponent_Player SaveDataComponentPlayer;
	public static cTitleTransitionScreen TitleTransitionReverseScreen;
	public static cJetskiCustomisationScreen JetskiCustomisationScreen;
	public static cSharedMaterialTimeProperty SharedMaterialTimeProperty;
	public static cWaterMaterialSplit WaterMaterialSplit;

	public static cSaveDataComponent_RemoteData SaveDataComponentRemoteData;
	public static ElneRex.SaveData.cSaveDataComponent_Achievements SaveDataComponentAchievements;

	////////////////////////

	private static Dictionary<Type, object> m_InitialisedClasses = new Dictionary<Type, object>(64);
	private static Dictionary<Type, string> m_ScriptExecutionDebugMessage = new Dictionary<Type, string>(64);

	/// <summary>
	/// Calls GetSaveData each time it is read, so the result is not cached. It throws a
	/// NullReferenceException if SaveDataComponentStats has not been assigned yet. The same holds
	/// for the two properties below and their components.
	/// </summary>
	public static cSaveDataComponent_Stats.cSaveDataStats SaveDataStats => SaveDataComponentStats.GetSaveData();
	public static cSaveDataComponent_Player.cSaveDataPlayer SaveDataPlayer => SaveDataComponentPlayer.GetSaveData();
	public static ElneRex.SaveData.cSaveDataComponent_Achievements.cSaveDataAchievements SaveDataAchievements => SaveDataComponentAchievements.GetSaveData();

	///////////////////////////////////////////// -> EXECUTION ORDER FUNCTIONS <- /////////////////////////////////////////////

	public static void ClassInitialised(object script)
	{
		// GetType() returns the concrete class, so a null script throws here before anything is
		// recorded.
		Type t = script.GetType();

		if(!m_InitialisedClasses.ContainsKey(t)) m_InitialisedClasses.Add(t, script);
		else
		{
			// The newer object wins. The error message then prints the same object twice, because
			// the entry has already been overwritten when the message is built.
			m_InitialisedClasses[t] = script;
			UnityEngine.Debug.LogError("Class " + script + " already initialised -> " + m_InitialisedClasses[t]);
		}
	}
	
	/// <summary>
	/// Because of these Conditional attributes, the compiler drops every call to this method unless
	/// UNITY_EDITOR or DEVELOPMENT_BUILD is defined, so release builds never build or log the
	/// string.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
	public static void ShowScriptExecutionDebugMessage()
	{
		string str = string.Empty;
		// Joins every stored message into one string with no separator, so each value has to carry
		// its own line break if the log should show one message per line.
		foreach(var item in m_ScriptExecutionDebugMessage) str += item.Value;
		Debug.Log(str);
	}

	/// <summary>
	/// Called when the game save data has been wiped, used to refresh anything that might carry over after a save data wipe.
	/// </summary>
	public static void WipeSaveData()
	{
		// The wipe notices go out before any registry entries are removed, and only to objects
		// that already exist. A null reference is simply skipped.
		if(SDKManager != null)
		{
			SDKManager.GameWillBeWiped();
		}
		if(CountryFlags != null)
		{
			CountryFlags.GameWillBeWiped();
		}

		// Removal only clears registry entries. The static fields keep their references. Types
		// that are not listed here, such as the save, SDK and ad helpers, stay registered across a
		// wipe.
		RemoveClassFromList(AudioManager);
		RemoveClassFromList(EffectsManager);
		RemoveClassFromList(CharacterManager);
		RemoveClassFromList(TimeManager);
		RemoveClassFromList(UIManager);
		RemoveClassFromList(InputManager);
		RemoveClassFromList(GameManager);
		RemoveClassFromList(RaceManager);
		RemoveClassFromList(TrackManager);
		RemoveClassFromList(AIDifficultyManager);
		RemoveClassFromList(AIManager);
		RemoveClassFromList(IslandManager);
		RemoveClassFromList(MetagameManager);
		RemoveClassFromList(AnimationManager);
		RemoveClassFromList(MultiplayerManager);
		RemoveClassFromList(PopupManager);
		RemoveClassFromList(ObjectPooling);
		RemoveClassFromList(SharedMaterialTimeProperty);
		RemoveClassFromList(WaterMaterialSplit);
		RemoveClassFromList(Camera);
		RemoveClassFromList(TitleScreen);
		RemoveClassFromList(TitleFTUEScreen);
		RemoveClassFromList(LockedIslandScreen);
		RemoveClassFromList(GameplayScreen);
		RemoveClassFromList(ResultsScreen);
		RemoveClassFromList(ChestsScreen);
		RemoveClassFromList(ShopScreen);
		RemoveClassFromList(PickupManager);
		RemoveClassFromList(JetskiCustomisationScreen);
		RemoveClassFromList(ChestPreviewPopupScreen);
		RemoveClassFromList(CelebrationScreen);
		RemoveClassFromList(ChestRewardScreen);
		RemoveClassFromList(NotEnoughCoinsPopup);
		RemoveClassFromList(NotEnoughGemsPopup);
		RemoveClassFromList(AgeGateScreen);
		RemoveClassFromList(UpdateBannerScreen);
		RemoveClassFromList(SettingsScreen);
		RemoveClassFromList(CharacterSelectScreen);
		RemoveClassFromList(BossBarScreen);
		RemoveClassFromList(JetskiSelectScreen);
		RemoveClassFromList(IntroScene);
		RemoveClassFromList(UnlockedIslandScreen);
		RemoveClassFromList(RaceFinishScreen);
		RemoveClassFromList(NameEntryScreen);
		RemoveClassFromList(CouponEntryScreen);
		RemoveClassFromList(DailyPlayManager);
		RemoveClassFromList(LeaderboardScreen);
	}

	/// <summary>
	/// Used to remove all instances of a class from being listed in the execution order, still allowing them to execute from the update/start functions.
	/// </summary>
	public static void RemoveClassFromList(object instance)
	{
		// A null argument is ignored, so the wipe can pass fields that were never assigned.
		if(instance != null)
		{
			// The lookup goes by type, not by reference. Whatever object is registered for this
			// type gets removed, even if it is not the instance that was passed in.
			Type t = instance.GetType();

		    if(m_InitialisedClasses.ContainsKey(t))
		    {
		        m_InitialisedClasses.Remove(t);
		    }
		}
	}

}
