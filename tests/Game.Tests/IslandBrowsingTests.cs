/*
 * Tests browsing islands from the title and buying them. The title starts on TOM, and the next and
 * previous arrows wrap at the ends of the list. An island the player doesn't own shows the locked
 * page, which offers a purchase with gems that gives the island and its character. The unlock page
 * shows once for a boss island the player has won. UnlockScreensShown counts how often that page
 * appeared since the latest start.
 */
using Xunit;

public class IslandBrowsingTests
{
	/// <summary>
	/// Island prices are indexed by the island enum cast to int.
	/// </summary>
	static int Price(Enums.eIsland island) { return Main.TweakablesManager.m_IslandBuyPrices[(int)island]; }

	/// <summary>
	/// The count starts over on each start, which gives 1 after the first restart below and 0 after
	/// the second.
	/// </summary>
	static int UnlockScreensShown() { return Main.UIManager.GetPageShownCount(cPage.ePage.ENVIRONMENT_UNLOCK_SCREEN); }

	static void ShowTheLockedAngelaIsland()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.TITLE_NEXT_ISLAND, 60);
		Assert.True(Play.Shown(cPage.ePage.LOCKED_ENVIRONMENT_SCREEN));
	}

	[Fact]
	public void NextAndPreviousBrowseTheIslandsWrappingAtTheEndsAndAnUnownedIslandShowsItsLockedPage()
	{
		Play.AtTitle();
		Assert.Equal(Enums.eIsland.TOM, Main.SaveDataPlayer.TitleIslandSelected);
		// Going back from TOM, the first island, wraps to BEN at the end of the list.
		Play.Tap(cButton.eButton.TITLE_PREV_ISLAND, 60);
		Assert.Equal(Enums.eIsland.BEN, Main.SaveDataPlayer.TitleIslandSelected);
		Assert.True(Play.Shown(cPage.ePage.LOCKED_ENVIRONMENT_SCREEN));
		Assert.False(Play.Shown(cPage.ePage.TITLE_SCREEN));
		Play.Tap(cButton.eButton.TITLE_NEXT_ISLAND, 60);
		Assert.Equal(Enums.eIsland.TOM, Main.SaveDataPlayer.TitleIslandSelected);
		Assert.False(Play.Shown(cPage.ePage.LOCKED_ENVIRONMENT_SCREEN));
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
		Play.Tap(cButton.eButton.TITLE_NEXT_ISLAND, 60);
		// Going forward from TOM gives ANGELA, which starts locked.
		Assert.Equal(Enums.eIsland.ANGELA, Main.SaveDataPlayer.TitleIslandSelected);
		Assert.True(Play.Shown(cPage.ePage.LOCKED_ENVIRONMENT_SCREEN));
	}

	[Fact]
	public void BuyingALockedIslandWithGemsTakesItsPriceAndGivesTheIslandAndItsCharacter()
	{
		ShowTheLockedAngelaIsland();
		Main.SaveDataPlayer.Gems = Price(Enums.eIsland.ANGELA) + 5;
		// The short wait still finds the unlock page open. After the longer wait below it has
		// returned to the title.
		Play.Tap(cButton.eButton.BUY_ISLAND, 1);
		Assert.True(Play.Shown(cPage.ePage.ENVIRONMENT_UNLOCK_SCREEN));
		// Price plus 5 gems leaves exactly 5 after the purchase.
		Assert.Equal(5, Main.SaveDataPlayer.Gems);
		Assert.True(Main.SaveDataPlayer.GetIslandOwned(Enums.eIsland.ANGELA));
		Assert.True(Main.SaveDataPlayer.GetCharacterOwned(Enums.eCharacter.ANGELA));
		Assert.True(Main.SaveDataPlayer.GetIslandUnlockShown(Enums.eIsland.ANGELA));
		Play.Wait(60);
		Assert.False(Play.Shown(cPage.ePage.LOCKED_ENVIRONMENT_SCREEN));
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
		Play.Restart();
		Assert.Equal(5, Main.SaveDataPlayer.Gems);
		Assert.True(Main.SaveDataPlayer.GetIslandOwned(Enums.eIsland.ANGELA));
		Assert.True(Main.SaveDataPlayer.GetCharacterOwned(Enums.eCharacter.ANGELA));
	}

	[Fact]
	public void TooFewGemsOpenTheGemsPopupAndBuyNoIsland()
	{
		ShowTheLockedAngelaIsland();
		Main.SaveDataPlayer.Gems = Price(Enums.eIsland.ANGELA) - 1;
		Play.Tap(cButton.eButton.BUY_ISLAND, 30);
		Assert.True(Play.Shown(cPage.ePage.NOT_ENOUGH_GEMS_SCREEN));
		Assert.Equal(Price(Enums.eIsland.ANGELA) - 1, Main.SaveDataPlayer.Gems);
		Assert.False(Main.SaveDataPlayer.GetIslandOwned(Enums.eIsland.ANGELA));
		Assert.False(Main.SaveDataPlayer.GetCharacterOwned(Enums.eCharacter.ANGELA));
		// A refused purchase never shows the unlock page.
		Assert.Equal(0, UnlockScreensShown());
	}

	[Fact]
	public void ADefeatedBossIslandIsRevealedOnlyTheFirstTime()
	{
		Play.AtTitle();
		// An owned island set as the most recently defeated boss makes the next start show its
		// unlock page and select it on the title.
		Main.SaveDataPlayer.SetIslandOwned(true, Enums.eIsland.ANGELA);
		Main.SaveDataPlayer.RecentDefeatedBoss = Enums.eIsland.ANGELA;
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.Equal(1, UnlockScreensShown());
		Assert.Equal(Enums.eIsland.ANGELA, Main.SaveDataPlayer.TitleIslandSelected);
		Assert.True(Main.SaveDataPlayer.GetIslandUnlockShown(Enums.eIsland.ANGELA));

		// The unlock-shown flag is saved, so the same boss set again brings no second reveal.
		Main.SaveDataPlayer.RecentDefeatedBoss = Enums.eIsland.ANGELA;
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.Equal(0, UnlockScreensShown());
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
	}
}
