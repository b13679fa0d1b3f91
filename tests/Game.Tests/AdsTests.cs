/*
 * Tests the house build paid for by a rewarded video. AtBuildScreen goes from the title to the
 * build screen and returns the island it opened on. The first test sends ad events to the Services
 * object and expects the house one level up at no cost, also after a restart. The second sends no
 * ad events and expects neither the loading page nor an upgrade.
 */
using UnityEngine;
using Xunit;

public class AdsTests
{
	static Enums.eIsland AtBuildScreen()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 30);
		Assert.Equal(cGameManager.eState.BUILD_SCREEN, Play.State);
		return Main.SaveDataPlayer.TitleIslandSelected;
	}

	[Fact]
	public void ACompletedRewardedVideoBuildsTheHouseForFree()
	{
		Enums.eIsland island = AtBuildScreen();
		Main.SaveDataPlayer.Coins = 0;
		Play.Tap(cButton.eButton.BUILD_HOUSE_WITH_VIDEO, 30);
		Assert.True(Play.Shown(cPage.ePage.VIDEO_LOADING_SCREEN));
		// Both ad events go to the Services object through SendMessage, in this order, before the
		// wait.
		EngineStandIn.SendMessage("Services", "AdEvent", "RS");
		EngineStandIn.SendMessage("Services", "AdEvent", "RR");
		Play.Wait(60);
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_2, Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(island));
		// Coins were set to 0 above, so a 0 here shows that the build took no coins.
		Assert.Equal(0, Main.SaveDataPlayer.Coins);
		Play.Restart();
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_2, Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(island));
	}

	[Fact]
	public void WithNoAdNothingIsGranted()
	{
		Enums.eIsland island = AtBuildScreen();
		Play.Tap(cButton.eButton.BUILD_HOUSE_WITH_VIDEO, 200);
		Assert.False(Play.Shown(cPage.ePage.VIDEO_LOADING_SCREEN));
		// No ad event was sent, so the house stays at UPGRADE_1, the level this test starts from.
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_1, Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(island));
	}
}
