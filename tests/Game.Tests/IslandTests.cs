/*
 * Tests house and props purchases on the build screen. Enough coins take the price and raise the
 * level, which survives a restart. Zero coins open the coins popup and leave the level unchanged.
 */
using Xunit;

public class IslandTests
{
	[Fact]
	public void BuildingTheHouseTakesItsPriceAndRaisesItsLevel()
	{
		Play.AtTitle();
		Enums.eIsland island = Main.SaveDataPlayer.TitleIslandSelected;
		// The price is looked up for the current level, UPGRADE_1, and buying it moves to
		// UPGRADE_2. Price plus 7 coins leaves 7.
		int price = Main.IslandManager.GetHouseUpgradePrice(island, Enums.eIslandUpgrade.UPGRADE_1);
		Main.SaveDataPlayer.Coins = price + 7;
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 30);
		Assert.Equal(cGameManager.eState.BUILD_SCREEN, Play.State);
		Play.Tap(cButton.eButton.BUILD_BUY_HOUSE, 60);
		Assert.Equal(7, Main.SaveDataPlayer.Coins);
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_2, Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(island));
		Play.Restart();
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_2, Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(island));
	}

	[Fact]
	public void TooFewCoinsOpenTheCoinsPopupAndBuildNothing()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.Coins = 0;
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 30);
		// The props start at UPGRADE_1, so with no coins that level must stay.
		Play.Tap(cButton.eButton.BUILD_BUY_PROPS, 30);
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_1, Main.SaveDataPlayer.GetIslandPropsUpgradeLevel(Main.SaveDataPlayer.TitleIslandSelected));
		Assert.True(Play.Shown(cPage.ePage.NOT_ENOUGH_COINS_SCREEN));
	}
}
