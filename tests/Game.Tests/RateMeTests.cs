/*
 * The rate prompt must appear after a house purchase once enough upgrades are built, and choosing
 * never must stop it from returning after further builds. Upgrades are set directly in save data,
 * and 100000 coins cover the purchases.
 */
using Xunit;

public class RateMeTests
{
	[Fact]
	public void TheRatePromptComesAfterEnoughBuildsAndNeverMeansNoMoreAsks()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.SetIslandHouseUpgrade(Enums.eIsland.ANGELA, Enums.eIslandUpgrade.UPGRADE_5);
		Main.SaveDataPlayer.SetIslandHouseUpgrade(Enums.eIsland.HANK, Enums.eIslandUpgrade.UPGRADE_2);
		Main.SaveDataPlayer.Coins = 100000;
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 30);
		Play.Tap(cButton.eButton.BUILD_BUY_HOUSE, 120);
		Assert.True(Play.Shown(cPage.ePage.RATE_ME_SCREEN));
		Play.Tap(cButton.eButton.RATE_ME_SCREEN_NEVER, 30);
		Assert.False(Play.Shown(cPage.ePage.RATE_ME_SCREEN));
		Main.SaveDataPlayer.SetIslandHouseUpgrade(Enums.eIsland.HANK, Enums.eIslandUpgrade.UPGRADE_5);
		Main.SaveDataPlayer.SetIslandHouseUpgrade(Enums.eIsland.GINGER, Enums.eIslandUpgrade.UPGRADE_3);
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 30);
		Play.Tap(cButton.eButton.BUILD_BUY_HOUSE, 120);
		Assert.False(Play.Shown(cPage.ePage.RATE_ME_SCREEN));
	}
}
