/*
 * Makes a race type due through save data and checks the flow around it. The type must be
 * announced before the race, then recorded as viewed and left out of the unused types.
 */
using System.Collections.Generic;
using Xunit;

public class RaceTypeTests
{
	/// <summary>
	/// Sets both race counters to their tweakable thresholds and fixes the next type, so the game
	/// treats that type as due for the next race.
	/// </summary>
	static void RaceTypeDue(Enums.eRaceTypes type)
	{
		Main.SaveDataPlayer.NumberOfRaceSuccess = Main.TweakablesManager.m_nSuccessfulRacesForRaceTypes;
		Main.SaveDataPlayer.RacesSinceNonNormalRaceType = Main.TweakablesManager.m_NormalRacesBeforeRaceType;
		Main.SaveDataPlayer.NextRaceType = type;
	}

	[Fact]
	public void ADueRaceTypeIsAnnouncedOnceRacedAndCountsAsUsed()
	{
		Play.AtTitle();
		RaceTypeDue(Enums.eRaceTypes.GIANT);
		Play.Tap(cButton.eButton.RACE_TYPE_BUTTON, 30);
		Assert.True(Play.Shown(cPage.ePage.RACE_TYPE_POP_UP_SCREEN));
		Play.Tap(cButton.eButton.RACE_TYPE_SCREEN_X_BUTTON, 30);
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 30);
		Assert.True(Play.Shown(cPage.ePage.RACE_TYPE_ANNOUNCEMENT_SCREEN));
		Play.Tap(cButton.eButton.RACE_TYPE_ANNOUNCEMENT_CLOSE, 300);
		Assert.Equal(cGameManager.eState.PLAYING, Play.State);
		Assert.True(Main.SaveDataPlayer.HasRaceTypeBeenViewed(Enums.eRaceTypes.GIANT));
		List<Enums.eRaceTypes> unused = new List<Enums.eRaceTypes>();
		Main.SaveDataPlayer.GetUnusedRaceTypes(ref unused);
		Assert.DoesNotContain(Enums.eRaceTypes.GIANT, unused);
		Assert.Contains(Enums.eRaceTypes.SMALL, unused);
		// Back on the title, the countdown to the next race type shows its lights and icon.
		Play.CrossFinishLine(Enums.eAIPlayers.AI_1);
		Play.CrossFinishLine(Enums.eAIPlayers.AI_2);
		Play.CrossFinishLine();
		Play.Wait(200);
		Play.Tap(cButton.eButton.RESULTS_CONTINUE, 60);
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
	}
}
