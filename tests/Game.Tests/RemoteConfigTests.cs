/*
 * Supplies the app configuration through native.json. The downloaded values must overwrite the
 * tweakables and be stored. A later start whose native side returns no configuration must then
 * still apply the saved one.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The app configuration comes from the native side (VALVATOR.getAppConfiguration asks getExtConfig) once its backend
// configuration is ready; the device's native.json names both.
public class RemoteConfigTests
{
	/// <summary>
	/// Expected to set the races-before-daily-play tweakable to 9 and the
	/// normal-races-before-race-type tweakable to 6.
	/// </summary>
	const string Downloaded = "{\"dP\":{\"nORBDP\":9},\"rTs\":{\"nRBRT\":6}}";

	[Fact]
	public void TheDownloadedConfigurationSetsTheTweakablesAndIsStoredForStartsWithoutOne()
	{
		Play.AtTitle("{\"BackendConfiguration\": \"0\", \"getExtConfig\": " + Downloaded + "}");
		Assert.True(Main.SDKManager.BackendConfigurationReady);
		Assert.Equal(9, Main.TweakablesManager.m_NumberOfRacesBeforeDailyPlay);
		Assert.Equal(6, Main.TweakablesManager.m_NormalRacesBeforeRaceType);
		Assert.Equal(Downloaded, Main.SaveDataComponentRemoteData.GetSaveData().GetAppConfiguration());

		// Only backend readiness is answered now, so after the restart the tweakables can come
		// only from the stored configuration.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "native.json"), "{\"BackendConfiguration\": \"0\"}");
		Play.Restart();
		Assert.True(Main.SDKManager.BackendConfigurationReady);
		Assert.Equal(9, Main.TweakablesManager.m_NumberOfRacesBeforeDailyPlay);
		Assert.Equal(Downloaded, Main.SaveDataComponentRemoteData.GetSaveData().GetAppConfiguration());
	}

	[Fact]
	public void ANotificationGroupWithoutItsIntervalKeepsTheIntervalBetweenNotifications()
	{
		// Only one field of the notification group is given, so the interval between notifications
		// must keep its 6 hours.
		Play.AtTitle("{\"BackendConfiguration\": \"0\", \"getExtConfig\": {\"nC\":{\"mCERT\":5}}}");
		Assert.Equal(5, Main.TweakablesManager.m_nMinutesUntilMainChestEmptyReminder);
		Assert.Equal(6f, Main.TweakablesManager.m_fHoursUntilNotification);
	}
}
