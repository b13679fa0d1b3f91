/*
 * Plays whole races through frame-stepped taps. It goes from the title through the countdown, to
 * the finish with its reward, results and league pages, and through pausing and giving up. The
 * frame counts passed to Tap and Wait set how long the game runs before each assertion.
 */
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void PlayTakesTheTitleThroughTheCountdownIntoTheRace()
	{
		Play.AtTitle();
		// A single frame catches the game in its transition state, before the countdown has run.
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 1);
		Assert.Equal(cGameManager.eState.TRANSITION, Play.State);
		Play.Wait(600);
		Assert.Equal(cGameManager.eState.PLAYING, Play.State);
		Assert.True(Play.Shown(cPage.ePage.GAMEPLAY_SCREEN));
	}

	[Fact]
	public void AFinishedRaceAwardsFlagsALeaguePlaceAChestRewardAndItsResults()
	{
		Play.AtTitle();
		// The 300 frames let the countdown finish, so the race is running before the player
		// crosses the line.
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		Play.CrossFinishLine();
		Play.Wait(200);
		Assert.Equal(cGameManager.eState.LEVEL_COMPLETE, Play.State);
		Assert.True(Main.SaveDataPlayer.Flags > 0);
		Assert.NotEqual(-1, Main.SaveDataPlayer.GetLeagueStanding(Main.SaveDataPlayer.IslandSelected));
		Assert.True(Play.Shown(cPage.ePage.CHEST_REWARD_SCREEN));
		Play.Tap(cButton.eButton.CHEST_REWARD_CLOSE, 60);
		Assert.True(Play.Shown(cPage.ePage.RESULTS_SCREEN));
		Assert.Equal(1, Main.SaveDataPlayer.NumberOfRaces);
		Play.Wait(60);   // the coins and flags count up, then the league table shows
		Assert.True(Play.Shown(cPage.ePage.LEADER_BOARD_SCREEN));
		Play.Tap(cButton.eButton.RESULTS_CONTINUE, 100);
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Play.State);
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
		Assert.False(Play.Shown(cPage.ePage.LEADER_BOARD_SCREEN));
		// Play collects every log message of type Exception, so an empty list means nothing threw
		// during the whole flow.
		Assert.Empty(Play.Exceptions);
	}

	[Fact]
	public void PauseStopsTimeAndGivingUpReturnsToTheTitle()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.TITLE_SCREEN_PLAY, 300);
		Play.Tap(cButton.eButton.PAUSE_OPEN, 30);
		Assert.True(Play.Shown(cPage.ePage.PAUSE_SCREEN));
		// Pausing is expected to freeze time by setting the time scale to zero, and closing the
		// pause to set it back to 1.
		Assert.Equal(0f, Time.timeScale);
		Play.Tap(cButton.eButton.PAUSE_CLOSE, 120);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(cGameManager.eState.PLAYING, Play.State);
		Play.Tap(cButton.eButton.PAUSE_OPEN, 30);
		Play.Tap(cButton.eButton.PAUSE_GIVE_UP, 200);
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Play.State);
	}
}
