/*
 * Exercises the chain of shortfall popups around buying the first house upgrade on the title's
 * selected island. Too few coins leads to an offer of the missing coins for gems, and too few gems
 * leads to the shop. Each test sets coins 25 short of the upgrade price and a chosen gem balance.
 * It then checks the popups, both balances and the house level after each tap.
 */
using UnityEngine;
using Xunit;

public class PopupTests
{
	static int HousePrice()
	{
		return Main.IslandManager.GetHouseUpgradePrice(Main.SaveDataPlayer.TitleIslandSelected, Enums.eIslandUpgrade.UPGRADE_1);
	}

	static Enums.eIslandUpgrade HouseLevel()
	{
		return Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(Main.SaveDataPlayer.TitleIslandSelected);
	}

	/// <summary>
	/// Gems charged for the 25 missing coins, rounded up because part of a gem can't be paid. For
	/// example, with m_fGemsToCoins at 10 this is ceil(2.5) = 3.
	/// </summary>
	static int GemsFor25Coins()
	{
		return Mathf.CeilToInt(25 / Main.TweakablesManager.m_fGemsToCoins);
	}

	[Fact]
	public void TheCoinsPopupClosesWithoutBuyingOrBuysTheMissingCoinsWithGemsAndRetries()
	{
		Play.AtTitle();
		// Being 25 coins short makes the purchase open the coins popup. The four spare gems let
		// the gem payment be checked by what is left over.
		Main.SaveDataPlayer.Coins = HousePrice() - 25;
		Main.SaveDataPlayer.Gems = GemsFor25Coins() + 4;
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 30);
		Play.Tap(cButton.eButton.BUILD_BUY_HOUSE, 30);
		Assert.True(Play.Shown(cPage.ePage.NOT_ENOUGH_COINS_SCREEN));
		Play.Tap(cButton.eButton.NOT_ENOUGH_COINS_CLOSE, 30);
		Assert.False(Play.Shown(cPage.ePage.NOT_ENOUGH_COINS_SCREEN));
		Assert.Equal(GemsFor25Coins() + 4, Main.SaveDataPlayer.Gems);
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_1, HouseLevel());

		Play.Tap(cButton.eButton.BUILD_BUY_HOUSE, 30);
		// Paying with gems covers the 25 missing coins and the upgrade spends the whole price.
		// That leaves 0 coins and exactly the 4 spare gems.
		Play.Tap(cButton.eButton.NOT_ENOUGH_COINS_PURCHASE, 60);
		Assert.False(Play.Shown(cPage.ePage.NOT_ENOUGH_COINS_SCREEN));
		Assert.Equal(4, Main.SaveDataPlayer.Gems);
		Assert.Equal(0, Main.SaveDataPlayer.Coins);
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_2, HouseLevel());
	}

	/// <summary>
	/// With zero gems the offer of coins for gems can't be paid, so it opens the gems popup
	/// instead.
	/// </summary>
	static void ShowTheGemsPopupForTheMissingCoins()
	{
		Main.SaveDataPlayer.Coins = HousePrice() - 25;
		Main.SaveDataPlayer.Gems = 0;
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 30);
		Play.Tap(cButton.eButton.BUILD_BUY_HOUSE, 30);
		Play.Tap(cButton.eButton.NOT_ENOUGH_COINS_PURCHASE, 30);
		Assert.True(Play.Shown(cPage.ePage.NOT_ENOUGH_GEMS_SCREEN));
	}

	[Fact]
	public void TooFewGemsForTheMissingCoinsLeadThroughTheShopAndTheBuildRunsOnceThePlayerCanPay()
	{
		Play.AtTitle();
		ShowTheGemsPopupForTheMissingCoins();
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_1, HouseLevel());
		Play.Tap(cButton.eButton.NOT_ENOUGH_GEMS_PURCHASE, 30);
		Assert.True(Play.Shown(cPage.ePage.SHOP_SCREEN));
		// Grants exactly the gems needed while the shop is open. Leaving the shop is expected to
		// retry the pending build, which spends all of them along with the coins.
		Main.SaveDataPlayer.Gems = GemsFor25Coins();
		Play.Tap(cButton.eButton.SHOP_SCREEN_LEAVE, 60);
		Assert.Equal(0, Main.SaveDataPlayer.Gems);
		Assert.Equal(0, Main.SaveDataPlayer.Coins);
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_2, HouseLevel());
	}

	[Fact]
	public void TheGemsPopupClosedOrAShopVisitThatLeavesThePlayerShortBuildsNothing()
	{
		Play.AtTitle();
		ShowTheGemsPopupForTheMissingCoins();
		Play.Tap(cButton.eButton.NOT_ENOUGH_GEMS_CLOSE, 30);
		Assert.False(Play.Shown(cPage.ePage.NOT_ENOUGH_GEMS_SCREEN));
		Assert.False(Play.Shown(cPage.ePage.SHOP_SCREEN));

		Play.Tap(cButton.eButton.BUILD_BUY_HOUSE, 30);
		Play.Tap(cButton.eButton.NOT_ENOUGH_COINS_PURCHASE, 30);
		Play.Tap(cButton.eButton.NOT_ENOUGH_GEMS_PURCHASE, 30);
		Assert.True(Play.Shown(cPage.ePage.SHOP_SCREEN));
		// The shop visit added no gems, so leaving returns to the build screen with coins and
		// house level unchanged.
		Play.Tap(cButton.eButton.SHOP_SCREEN_LEAVE, 60);
		Assert.True(Play.Shown(cPage.ePage.BUILD_SCREEN));
		Assert.False(Play.Shown(cPage.ePage.NOT_ENOUGH_GEMS_SCREEN));
		Assert.Equal(HousePrice() - 25, Main.SaveDataPlayer.Coins);
		Assert.Equal(Enums.eIslandUpgrade.UPGRADE_1, HouseLevel());
	}
}
