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
		Main.SaveDataPlayer.SetChestDate(Enums.eChestTimer.MAIN, DateTime.Now.AddHours(1).ToBinary());
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		int before = Main.SaveDataPlayer.LastMainChestUnlockedNotificationIndex;
		EngineStandIn.SetApplicationPause(true);
		Assert.Equal(before + 1, Main.SaveDataPlayer.LastMainChestUnlockedNotificationIndex);
		Play.Restart();
		Assert.Equal(before + 1, Main.SaveDataPlayer.LastMainChestUnlockedNotificationIndex);
	}
}
