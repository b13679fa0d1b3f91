/*
 * Walks through the first-run flows. A fresh start plays the intro and then the racing tutorial,
 * which completes when the race is finished. The jetski upgrade tutorial completes through its
 * selected button. When the device requires them, the age, gender and consent questions are shown
 * once before the intro and not after a restart.
 */
using Xunit;

public class TutorialTests
{
	[Fact]
	public void TheFirstRunPlaysTheIntroThenTheRacingTutorialWhichIsDoneOnceFinished()
	{
		Play.Fresh();
		Assert.Equal(cGameManager.eState.INTRO_SCENE, Play.State);
		Play.Wait(400);
		Assert.True(Main.SaveDataPlayer.HasShownIntroScene());
		Assert.Equal(cGameManager.eState.PLAYING, Play.State);
		Assert.False(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION));
		Play.CrossFinishLine();
		Play.Wait(120);
		Assert.True(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION));
		Assert.False(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01));
		Play.Tap(cButton.eButton.RESULTS_CONTINUE, 100);
		Assert.True(Play.Shown(cPage.ePage.TITLE_FTUE_SCREEN));
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 60);
		Assert.True(Play.Shown(cPage.ePage.BUILD_SCREEN));
		Assert.Empty(Play.Exceptions);
	}

	[Fact]
	public void TheUpgradeTutorialLeadsFromTheUpgradeThroughTheSelectedButton()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.UPGRADE_JETSKI, false);
		// Gives one upgrade's worth of cards and exactly its coin cost, so the upgrade from level
		// 0 is affordable and the tutorial can run.
		Main.SaveDataPlayer.AddJetskiCard(Enums.eJetski.JETSKI_1, Main.MetagameManager.GetJetskiData().GetJetskiCardsToNextLevel(0));
		Main.SaveDataPlayer.Coins = Main.MetagameManager.GetJetskiData().GetUpgradeCostToNextLevel(0);
		Play.Tap(cButton.eButton.TITLE_TO_JETSKI_UPGRADES_ENTER, 30);
		Play.Tap(cButton.eButton.JETSKI_SELECT_UPGRADE, 90);
		Assert.True(Boot.TapNamed("m_SelectedButton", 1));
		Play.Wait(60);
		Assert.True(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.UPGRADE_JETSKI));
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Play.State);
	}

	[Fact]
	public void ADeviceThatAsksForAgeAndConsentHasThemAnsweredBeforeTheIntroOnce()
	{
		// The native answers require the age gate, the gender question and consent, with one
		// provider not yet consented.
		Play.Fresh("""
			{"VALVATOR_mustShowAgeGate": 1, "mustShowGenderGate": true, "mustShowGdprConsent": 1,
			 "getGdprConsentProviders": [{"id": "ads", "displayName": "Ads", "consentProvided": false}]}
			""");
		Assert.True(Play.Shown(cPage.ePage.AGE_GATE_SCREEN));
		Play.Tap(cButton.eButton.AGEGATE_SELECT);
		Assert.False(Main.AgeGateScreen.m_GenderHolders[0].activeSelf);   // the year list starts on its blank row
		// Moving the year list off its blank row is what lets the next select bring up the gender
		// choice.
		Assert.True(Boot.TapNamed("UpButton", 1));
		Play.Wait(30);
		Play.Tap(cButton.eButton.AGEGATE_SELECT);
		Assert.True(Main.AgeGateScreen.m_GenderHolders[0].activeSelf);
		Play.Tap(cButton.eButton.GENDER_SELECT_FEMALE);
		Assert.True(Play.Shown(cPage.ePage.AGE_GATE_SCREEN));
		Play.Tap(cButton.eButton.GDPR_CONSENT_YES);
		Assert.False(Play.Shown(cPage.ePage.AGE_GATE_SCREEN));
		Play.Wait(400);
		Assert.True(Main.SaveDataPlayer.HasShownIntroScene());
		// The questions were answered before the restart, so they must not come back after it.
		Play.Restart();
		Assert.False(Play.Shown(cPage.ePage.AGE_GATE_SCREEN));
	}
}
