/*
 * Tests the jetski screens. The select carousel moves with the arrows and equips the jetski shown.
 * An upgrade needs both coins and cards. Colours unlock with spray cans. The customisation
 * screen's arrows change the equipped jetski. Several tests restart to check that the changes were
 * saved.
 */
using Xunit;

public class JetskiTests
{
	const Enums.eJetski Starter = Enums.eJetski.JETSKI_1;
	const Enums.eJetski Second = Enums.eJetski.JETSKI_2;

	/// <summary>
	/// The number of cards needed to go from level 0 to level 1.
	/// </summary>
	static int CardsToLevel1 { get { return Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(0); } }

	/// <summary>
	/// The carousel's highlight is read from the name text, compared with the jetski's name term in
	/// the current language.
	/// </summary>
	static void AssertHighlighted(Enums.eJetski jetski)
	{
		Assert.Equal(I2.Loc.LocalizationManager.GetTermTranslation(Main.MetagameManager.GetJetskiSetup(jetski).m_Name), Main.JetskiSelectScreen.m_JetskiNameText.text);
	}

	[Fact]
	public void TheArrowsMoveTheCarouselAndTheJetskiShownIsEquippedAndKept()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.SetJetskiLevel(Second, 0);
		Play.Tap(cButton.eButton.TITLE_TO_JETSKI_UPGRADES_ENTER, 30);
		Play.Tap(cButton.eButton.JETSKI_SELECT_RIGHT, 60);
		AssertHighlighted(Second);
		Play.Tap(cButton.eButton.JETSKI_SELECT_LEFT, 60);
		AssertHighlighted(Starter);
		// A left tap on the first jetski does not wrap: it stays on the starter, and the scroll
		// position is 0 when rounded to one decimal place.
		Play.Tap(cButton.eButton.JETSKI_SELECT_LEFT, 60);
		AssertHighlighted(Starter);
		Assert.Equal(0f, Main.JetskiSelectScreen.m_ScrollContent.anchoredPosition.x, 1);
		Play.Tap(cButton.eButton.JETSKI_SELECT_RIGHT, 60);
		Play.Tap(cButton.eButton.JETSKI_SELECT_SELECT, 30);
		Assert.Equal(Second, Main.SaveDataPlayer.JetskiEquipped);
		// Reopening the screen starts on the equipped jetski.
		Play.Tap(cButton.eButton.TITLE_TO_JETSKI_UPGRADES_ENTER, 30);
		AssertHighlighted(Second);
		Assert.Empty(Play.Exceptions);
		Play.Restart();
		Assert.Equal(Second, Main.SaveDataPlayer.JetskiEquipped);
	}

	[Fact]
	public void UpgradingTheJetskiTakesItsCostAndCardsAndRaisesItsLevel()
	{
		Play.AtTitle();
		int cost = Main.MetagameManager.GetJetskiData().GetUpgradeCostToNextLevel(0);
		// One card more than needed and cost plus 7 coins should leave 1 card and 7 coins after
		// the upgrade.
		Main.SaveDataPlayer.AddJetskiCard(Starter, CardsToLevel1 + 1);
		Main.SaveDataPlayer.Coins = cost + 7;
		Play.Tap(cButton.eButton.TITLE_TO_JETSKI_UPGRADES_ENTER, 30);
		Assert.True(Play.Shown(cPage.ePage.JETSKI_SELECT_SCREEN));
		Assert.True(Main.JetskiSelectScreen.m_UpgradeButton.activeSelf);
		Play.Tap(cButton.eButton.JETSKI_SELECT_UPGRADE, 60);
		Assert.Equal(7, Main.SaveDataPlayer.Coins);
		Assert.Equal(1, Main.SaveDataPlayer.GetJetskiLevel(Starter));
		Assert.Equal(1, Main.SaveDataPlayer.GetJetskiCards(Starter));
		Play.Restart();
		Assert.Equal(1, Main.SaveDataPlayer.GetJetskiLevel(Starter));
		Assert.Equal(1, Main.SaveDataPlayer.GetJetskiCards(Starter));
		Assert.Equal(7, Main.SaveDataPlayer.Coins);
	}

	[Fact]
	public void TooFewCoinsOpenTheCoinsPopupAndUpgradeNothing()
	{
		Play.AtTitle();
		// Exactly enough cards but no coins, so only the missing coins can block the upgrade.
		Main.SaveDataPlayer.AddJetskiCard(Starter, CardsToLevel1);
		Main.SaveDataPlayer.Coins = 0;
		Play.Tap(cButton.eButton.TITLE_TO_JETSKI_UPGRADES_ENTER, 30);
		Play.Tap(cButton.eButton.JETSKI_SELECT_UPGRADE, 30);
		Assert.True(Play.Shown(cPage.ePage.NOT_ENOUGH_COINS_SCREEN));
		Assert.Equal(0, Main.SaveDataPlayer.GetJetskiLevel(Starter));
		Assert.Equal(CardsToLevel1, Main.SaveDataPlayer.GetJetskiCards(Starter));
	}

	[Fact]
	public void TooFewCardsOfferNoUpgrade()
	{
		Play.AtTitle();
		// With one card short, the upgrade button stays hidden however many coins the player has.
		Main.SaveDataPlayer.AddJetskiCard(Starter, CardsToLevel1 - 1);
		Main.SaveDataPlayer.Coins = 100000;
		Play.Tap(cButton.eButton.TITLE_TO_JETSKI_UPGRADES_ENTER, 30);
		Assert.True(Play.Shown(cPage.ePage.JETSKI_SELECT_SCREEN));
		Assert.False(Main.JetskiSelectScreen.m_UpgradeButton.activeSelf);
	}

	[Fact]
	public void AColourIsUnlockedWithSprayCansOnlyWhenThePlayerHasEnoughAndCanThenBeEquipped()
	{
		Play.AtTitle();
		// The unlock cost of main colour entry 1. Holder 1 below is the matching button.
		int cost = Main.MetagameManager.GetJetskiSetup(Starter).GetUnlockCost(Enums.eCustomisationType.MAIN_COLOR, 1);
		Main.SaveDataPlayer.SprayCans = cost - 1;
		Play.Tap(cButton.eButton.TITLE_TO_JETSKI_UPGRADES_ENTER, 30);
		Play.Tap(cButton.eButton.CUSTOMISATION_ENTER, 30);
		Assert.True(Play.Shown(cPage.ePage.JETSKI_CUSTOMIZATION_SCREEN));
		cJetskiCustomisationScreen.cSetupHolder red = Main.JetskiCustomisationScreen.m_MainColorHolder[1];
		Assert.True(red.m_UnlockButton.gameObject.activeSelf);

		// With one spray can short, the unlock changes neither the cans nor the level.
		red.m_UnlockButton.onClick.Invoke();
		Assert.Equal(cost - 1, Main.SaveDataPlayer.SprayCans);
		Assert.Equal(0, Main.SaveDataPlayer.GetJestkiCustomisationLevel(Starter, Enums.eCustomisationType.MAIN_COLOR));

		Main.SaveDataPlayer.SprayCans = cost + 3;
		red.m_UnlockButton.onClick.Invoke();
		// Cost plus 3 cans leaves 3. Stored level 1 is then equipped as LEVEL_2.
		Assert.Equal(3, Main.SaveDataPlayer.SprayCans);
		Assert.Equal(1, Main.SaveDataPlayer.GetJestkiCustomisationLevel(Starter, Enums.eCustomisationType.MAIN_COLOR));
		red.m_SelectButton.onClick.Invoke();
		Assert.Equal(Enums.eCutomisationLevel.LEVEL_2, Main.SaveDataPlayer.GetEquippedJestkiCustomisation(Starter, Enums.eCustomisationType.MAIN_COLOR));
		Play.Tap(cButton.eButton.CUSTOMISATION_LEAVE, 30);
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Play.State);

		Play.Restart();
		Assert.Equal(3, Main.SaveDataPlayer.SprayCans);
		Assert.Equal(1, Main.SaveDataPlayer.GetJestkiCustomisationLevel(Starter, Enums.eCustomisationType.MAIN_COLOR));
	}

	[Fact]
	public void TheCustomisationScreenBrowsesOnFromTheEquippedJetski()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.JetskiEquipped = Enums.eJetski.JETSKI_3;
		Play.Tap(cButton.eButton.TITLE_TO_JETSKI_UPGRADES_ENTER, 30);
		Play.Tap(cButton.eButton.CUSTOMISATION_ENTER, 30);
		// From the equipped JETSKI_3, the right button moves on to JETSKI_4 and equips it.
		Main.JetskiCustomisationScreen.m_RightJetskiButton.onClick.Invoke();
		Assert.Equal(Enums.eJetski.JETSKI_4, Main.SaveDataPlayer.JetskiEquipped);
	}
}
