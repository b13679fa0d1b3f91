using UnityEngine;
using Xunit;

// The downloaded app configuration comes only from VALVATOR.getAppConfiguration() (null on the stand-in); a
// configuration stored by an earlier download is set up directly in the remote data save.
public class RemoteConfigTests
{
	const string Stored = "{\"dP\":{\"nORBDP\":9},\"rTs\":{\"nRBRT\":6}}";

	[Fact]
	public void AStoredConfigurationSetsTheTweakablesAtStartAndABackendUpdateWithoutOneKeepsIt()
	{
		Play.AtTitle();
		Main.SaveDataComponentRemoteData.GetSaveData().SetAppConfiguration(Stored);
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.Equal(9, Main.TweakablesManager.m_NumberOfRacesBeforeDailyPlay);
		Assert.Equal(6, Main.TweakablesManager.m_NormalRacesBeforeRaceType);

		EngineStandIn.SendMessage("SDKManager", "BackendConfiguration", "0");
		Play.Wait(5);
		Assert.True(Main.SDKManager.BackendConfigurationReady);
		Assert.Equal(9, Main.TweakablesManager.m_NumberOfRacesBeforeDailyPlay);
		Assert.Equal(Stored, Main.SaveDataComponentRemoteData.GetSaveData().GetAppConfiguration());
	}
}
