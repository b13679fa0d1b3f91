/*
 * Tests the character select screen. ShowAngela opens the screen and moves right once to the
 * ANGELA character. A newly owned character is shown first and is equipped on selection. Buying
 * with gems costs ANGELA's island price, and with too few gems the purchase goes through the shop.
 */
using Xunit;

public class CharacterTests
{
	static void ShowAngela()
	{
		Play.Tap(cButton.eButton.CHARACTER_SELECT_ENTER, 30);
		Assert.True(Play.Shown(cPage.ePage.CHARACTER_SELECT_SCREEN));
		// One step to the right is the step the unlock tests rely on to reach ANGELA.
		Play.Tap(cButton.eButton.CHARACTER_SELECT_RIGHT, 30);
	}

	[Fact]
	public void ANewlyOwnedCharacterIsShownFirstAndSelectingItEquipsIt()
	{
		Play.AtTitle();
		// Angela is owned but has never been shown, so the select button is already active on
		// entry and no arrow taps are needed.
		Main.SaveDataPlayer.SetCharacterOwned(true, Enums.eCharacter.ANGELA);
		Play.Tap(cButton.eButton.CHARACTER_SELECT_ENTER, 30);
		Assert.True(Main.CharacterSelectScreen.m_SelectButton.activeSelf);
		Play.Tap(cButton.eButton.CHARACTER_SELECT, 30);
		Assert.Equal(Enums.eCharacter.ANGELA, Main.SaveDataPlayer.CharacterEquipped);
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Play.State);
	}

	[Fact]
	public void UnlockingACharacterWithGemsTakesItsPriceAndGivesItAndItsIsland()
	{
		Play.AtTitle();
		// The price comes from the island price table indexed by the character enum. Price plus 5
		// gems should leave exactly 5 after the unlock.
		Main.SaveDataPlayer.Gems = Main.TweakablesManager.m_IslandBuyPrices[(int)Enums.eCharacter.ANGELA] + 5;
		ShowAngela();
		Assert.True(Main.CharacterSelectScreen.m_LockedButton.activeSelf);
		Play.Tap(cButton.eButton.CHARACTER_SELECT_UNLOCK, 30);
		Assert.Equal(5, Main.SaveDataPlayer.Gems);
		Assert.True(Main.SaveDataPlayer.GetCharacterOwned(Enums.eCharacter.ANGELA));
		Assert.True(Main.SaveDataPlayer.GetIslandOwned(Enums.eIsland.ANGELA));
		Assert.Equal(Enums.eCharacter.ANGELA, Main.SaveDataPlayer.CharacterEquipped);
		Play.Restart();
		Assert.True(Main.SaveDataPlayer.GetCharacterOwned(Enums.eCharacter.ANGELA));
	}

	[Fact]
	public void TooFewGemsUnlockNothingUntilTheShopHasPaidForTheCharacterShown()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.Gems = 1;
		ShowAngela();
		Play.Tap(cButton.eButton.CHARACTER_SELECT_UNLOCK, 30);
		Assert.True(Play.Shown(cPage.ePage.NOT_ENOUGH_GEMS_SCREEN));
		Assert.Equal(1, Main.SaveDataPlayer.Gems);
		Assert.False(Main.SaveDataPlayer.GetCharacterOwned(Enums.eCharacter.ANGELA));
		Assert.False(Main.SaveDataPlayer.GetIslandOwned(Enums.eIsland.ANGELA));
		// The purchase button leads to the shop. The test then gives exactly the price in gems
		// while the shop is open, and leaving the shop finishes the pending unlock, which leaves 0
		// gems.
		Play.Tap(cButton.eButton.NOT_ENOUGH_GEMS_PURCHASE, 30);
		Assert.True(Play.Shown(cPage.ePage.SHOP_SCREEN));
		Main.SaveDataPlayer.Gems = Main.TweakablesManager.m_IslandBuyPrices[(int)Enums.eCharacter.ANGELA];
		Play.Tap(cButton.eButton.SHOP_SCREEN_LEAVE, 60);
		Assert.True(Main.SaveDataPlayer.GetCharacterOwned(Enums.eCharacter.ANGELA));
		Assert.Equal(0, Main.SaveDataPlayer.Gems);
	}
}
