/*
 * Sends billing callbacks by message to the purchase monitor, as billing would, and checks how the
 * game handles them. A tap alone grants nothing. A success marks the player as having purchased
 * and hides the remove-ads offer. Gem packs are granted only once their definitions arrive from
 * the native side. Pending gems bring up a confirm popup at start, and a restore keeps its waiting
 * page until billing reports it finished.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	// cIAPHelper adds the purchase monitor to the SDK manager's GameObject; billing calls it by that name.
	const string BillingMonitor = "SDKManager";

	[Fact]
	public void AGemPackTapWithoutABillingCallbackGrantsNothing()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.Gems = 0;
		Play.Tap(cButton.eButton.SHOP_SCREEN_ENTER, 30);
		// No PurchaseSuccess message follows the tap, so gems, unconfirmed gems and the purchased
		// flag must stay unchanged.
		Play.Tap(cButton.eButton.SHOP_GEMS1, 30);
		Assert.Equal(0, Main.SaveDataPlayer.Gems);
		Assert.Equal(0, Main.SaveDataPlayer.UnconfirmedGems);
		Assert.False(Play.Shown(cPage.ePage.GEMS_PURCHASE_SCREEN));
		Assert.False(Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_PURCHASED));
	}

	[Fact]
	public void AnyPaidPurchaseTurnsAdsOffAndAGemPackAddsItsGemsOnceItsDefinitionIsKnown()
	{
		// The native answers define pack gems_1 as 80 gems, but the game reads them only after
		// BackendConfiguration arrives.
		Play.AtTitle("""{"getIapuPacks": [{"id": "gems_1", "items": [{"name": "gems", "amount": 80}]}]}""");
		Main.SaveDataPlayer.Gems = 0;
		Play.Tap(cButton.eButton.SHOP_SCREEN_ENTER, 30);
		Assert.True(Main.ShopScreen.m_RemoveAdsHolder.activeSelf);
		EngineStandIn.SendMessage(BillingMonitor, "PurchaseSuccess", "gems_1");
		Play.Wait(5);
		Assert.True(Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_PURCHASED));
		Assert.False(Main.ShopScreen.m_RemoveAdsHolder.activeSelf);
		// The packs' definitions are read from the native side once its configuration is ready.
		Assert.Equal(0, Main.SaveDataPlayer.Gems);
		// Until the definitions are read, the purchase is kept as unresolved under its product id.
		Assert.Equal("gems_1", Main.IAPHelper.GetUnresolvedPurchase("gems_1"));
		// Signalling backend readiness lets the game read the pack definitions. It then grants the
		// 80 gems and clears the unresolved entry.
		EngineStandIn.SendMessage(BillingMonitor, "BackendConfiguration", "0");
		Play.Wait(5);
		Assert.Equal(80, Main.SaveDataPlayer.Gems);
		Assert.Null(Main.IAPHelper.GetUnresolvedPurchase("gems_1"));
	}

	[Fact]
	public void PendingPurchasedGemsAreShownAtStartAndClosingConfirmsThem()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.Gems = 80;
		// These gems are already granted but not yet shown to the player, so the restart must
		// bring up the gems popup for them.
		Main.SaveDataPlayer.UnconfirmedGems = 80;
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.True(Play.Shown(cPage.ePage.GEMS_PURCHASE_SCREEN));
		Play.Tap(cButton.eButton.GEMS_PURCHASE_CLOSE, 30);
		Assert.False(Play.Shown(cPage.ePage.GEMS_PURCHASE_SCREEN));
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
		Assert.Equal(0, Main.SaveDataPlayer.UnconfirmedGems);
		Assert.Equal(80, Main.SaveDataPlayer.Gems);
		Play.Restart();
		Assert.Equal(0, Main.SaveDataPlayer.UnconfirmedGems);
		Assert.False(Play.Shown(cPage.ePage.GEMS_PURCHASE_SCREEN));
	}

	[Fact]
	public void RestoringPurchasesWaitsOnBillingAndGrantsWhatItReports()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.SETTINGS_SCREEN_ENTER, 30);
		Play.Tap(cButton.eButton.RESTORE_PURCHASES, 30);
		Assert.True(Play.Shown(cPage.ePage.PURCHASE_STARTING_SCREEN));
		EngineStandIn.SendMessage(BillingMonitor, "PurchaseSuccess", "gems_1");
		Play.Wait(30);
		Assert.True(Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_PURCHASED));
		// A success that arrives during a restore is granted at once, but the waiting page stays
		// up until PurchasesRestored.
		Assert.True(Play.Shown(cPage.ePage.PURCHASE_STARTING_SCREEN));
		EngineStandIn.SendMessage(BillingMonitor, "PurchasesRestored", "1");
		Play.Wait(30);
		Assert.False(Play.Shown(cPage.ePage.PURCHASE_STARTING_SCREEN));
		Assert.True(Play.Shown(cPage.ePage.SETTINGS_SCREEN));
	}
}
