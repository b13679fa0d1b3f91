/*
 * Checks the daily reward given at a title start. It needs both at least
 * m_NumberOfRacesBeforeDailyPlay races and a next daily date that has passed. When given, it adds
 * day 0's reward, moves to day 1 and sets the next date to tomorrow, and a restart keeps that
 * state.
 */
using System;
using Xunit;

public class DailyPlayTests
{
	[Fact]
	public void ATitleStartAfterTheNextDateGivesTheDaysRewardAndMovesToTheNextDay()
	{
		Play.AtTitle();
		// Exactly the threshold number of races is enough, and a fresh save's next date has
		// already passed.
		Main.SaveDataPlayer.NumberOfRaces = Main.TweakablesManager.m_NumberOfRacesBeforeDailyPlay;
		Main.SaveDataPlayer.Coins = 10;
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.True(Play.Shown(cPage.ePage.DAILY_BONUS_SCREEN));
		Assert.Empty(Play.Exceptions);   // the collect animation plays
		// For example, the 10 coins set above plus day 0's reward amount.
		int coins = 10 + Main.DailyPlayManager.GetDailyPlayReward(0).amount;
		Assert.Equal(coins, Main.SaveDataPlayer.Coins);
		Assert.Equal(1, Main.SaveDataPlayer.GetDailyPlayDay());
		Assert.Equal(DateTime.Today.AddDays(1), DateTime.FromBinary(Main.SaveDataPlayer.GetNextDailyPlayDate()));
		Play.Restart();
		Assert.Equal(1, Main.SaveDataPlayer.GetDailyPlayDay());
		Assert.Equal(coins, Main.SaveDataPlayer.Coins);
	}

	[Fact]
	public void NothingIsGivenBeforeTheNextDateOrBeforeEnoughRaces()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.NumberOfRaces = Main.TweakablesManager.m_NumberOfRacesBeforeDailyPlay;
		// SetNextDailyPlayDate moves the date forward, so the restart finds it not yet reached.
		Main.SaveDataPlayer.SetNextDailyPlayDate();
		Main.SaveDataPlayer.Coins = 10;
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.False(Play.Shown(cPage.ePage.DAILY_BONUS_SCREEN));
		Assert.Equal(10, Main.SaveDataPlayer.Coins);
		Assert.Equal(0, Main.SaveDataPlayer.GetDailyPlayDay());

		Play.AtTitle();
		// The second case has one race fewer than needed and gives nothing either.
		Main.SaveDataPlayer.NumberOfRaces = Main.TweakablesManager.m_NumberOfRacesBeforeDailyPlay - 1;
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.False(Play.Shown(cPage.ePage.DAILY_BONUS_SCREEN));
		Assert.Equal(0, Main.SaveDataPlayer.GetDailyPlayDay());
	}
}
