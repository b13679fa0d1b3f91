/*
 * Covers the game's use of platform services. Pausing while the main chest is still unlocking must
 * advance and save the reminder rotation index. The native login button toggles sign-in, and
 * achievement progress reaches the platform agent as a percentage.
 */
using System;
using UnityEngine;
using Xunit;

public class SocialAndNotificationTests
{
	[Fact]
	public void PausingWithTheMainChestUnlockingSchedulesItsReminderAndSavesTheRotation()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.PutChestInSlot(Enums.eChestSlot.SLOT_MAIN, Enums.eChestType.SILVER, Main.SaveDataPlayer.IslandSelected);
		// The unlock time is an hour ahead, so the chest is still unlocking when the app pauses
		// after the restart.
		Main.SaveDataPlayer.SetChestDate(Enums.eChestTimer.MAIN, DateTime.Now.AddHours(1).ToBinary());
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		int before = Main.SaveDataPlayer.LastMainChestUnlockedNotificationIndex;
		EngineStandIn.SetApplicationPause(true);
		Assert.Equal(before + 1, Main.SaveDataPlayer.LastMainChestUnlockedNotificationIndex);
		Play.Restart();
		Assert.Equal(before + 1, Main.SaveDataPlayer.LastMainChestUnlockedNotificationIndex);
	}

	[Fact]
	public void SigningInHandsAchievementsToThePlatformAndSigningOutEndsIt()
	{
		Play.AtTitle();
		AndroidSocialAgent agent = (AndroidSocialAgent)ElneRex.ZendeNor.cNativeSocial.Agent;
		Play.Tap(cButton.eButton.SETTINGS_SCREEN_ENTER, 30);
		Play.Tap(cButton.eButton.NATIVE_SERVICE_LOGIN);
		Assert.True(agent.IsLoggedIn());
		Play.Tap(cButton.eButton.VIEW_ACHIEVEMENTS);
		Play.Tap(cButton.eButton.SHOW_LEADERBOARDS);
		Main.SaveDataComponentAchievements.SetAchievementProgress(ElneRex.SaveData.cSaveDataComponent_Achievements.cAchievements.eAchievements.ACHIEVEMENT_1, 1f, true);
		// Progress of 1f is expected to reach the agent as 100 percent.
		Assert.Equal(100.0, agent.Achievements["achievement_1_ID"]);
		Play.Tap(cButton.eButton.NATIVE_SERVICE_LOGIN);
		Assert.False(agent.IsLoggedIn());
	}
}
