/*
 * Tests the chest slots: the queued SLOT_1 to SLOT_3, the timed SLOT_MAIN and the free slot.
 * Chests are either written straight into the save data or placed through MetagameManager, and the
 * tests tap the chest screen buttons directly or by path. Timers are backdated through
 * SetChestDate and then saved and restarted so that the loaded state sees them as expired.
 * Restarts also check that slot contents and timers persist.
 */
using System;
using Xunit;

public class ChestTests
{
	/// <summary>
	/// Writes the chest into save data for the selected island, with none of the checks of
	/// TryPlaceChestInSlot.
	/// </summary>
	static void PutChest(Enums.eChestSlot slot, Enums.eChestType chest)
	{
		Main.SaveDataPlayer.PutChestInSlot(slot, chest, Main.SaveDataPlayer.IslandSelected);
	}

	[Fact]
	public void ATappedQueuedChestMovesToTheMainSlotAndStartsItsTimer()
	{
		Play.AtTitle();
		PutChest(Enums.eChestSlot.SLOT_1, Enums.eChestType.BRONZE);
		Play.Tap(cButton.eButton.CHESTS_SCREEN_ENTER, 30);
		Assert.True(Play.Shown(cPage.ePage.CHESTS_SCREEN));
		// Slot button 0 belongs to SLOT_1, as the asserts below show, and opening it moves the
		// chest up to the main slot.
		Main.ChestsScreen.m_ChestSlots[0].m_OpenButton.onClick.Invoke();
		Play.Wait(5);
		Assert.Equal(Enums.eChestType.BRONZE, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN));
		Assert.Equal(Enums.eChestType.NOT_SET, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_1));
		// A time left between 1 second and the full bronze opening time shows that the timer has
		// started but not finished.
		Assert.InRange(Main.MetagameManager.GetChestTimeLeft(), 1f, Main.MetagameManager.GetChestTimeToOpen(Enums.eChestType.BRONZE));
		Play.Restart();
		Assert.Equal(Enums.eChestType.BRONZE, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN));
		Assert.True(Main.MetagameManager.GetChestTimeLeft() > 0f);
	}

	[Fact]
	public void TheChestTutorialLeadsFromTheQueuedChestThroughTheFreeSkipToItsRewards()
	{
		Play.AtTitle();
		// Marking the chest tutorial as not done starts it, and while it runs the free chest
		// cannot be tapped.
		Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.CHEST, false);
		PutChest(Enums.eChestSlot.SLOT_1, Enums.eChestType.BRONZE);
		int coins = Main.SaveDataPlayer.Coins;
		Play.Tap(cButton.eButton.CHESTS_SCREEN_ENTER, 30);
		Assert.False(Main.ChestsScreen.m_FreeChestOpenButton.interactable);
		// TapNamed returns true only if a button was found at that path and tapped.
		Assert.True(Boot.TapNamed("m_ChestSlots0/m_OpenButton", 1));
		Play.Wait(30);
		// The tutorial offers a free skip of the main timer, which the timed test below finds
		// hidden outside the tutorial.
		Assert.True(Boot.TapNamed("m_MainChestSlot/m_SkipForFreeButton", 1));
		Play.Wait(60);
		Assert.True(Boot.TapNamed("m_MainChestSlot/m_OpenButton", 1));
		Play.Wait(90);
		Assert.True(Play.Shown(cPage.ePage.CELEBRATION_SCREEN));
		Assert.True(Main.SaveDataPlayer.Coins > coins);
		Assert.Equal(Enums.eChestType.NOT_SET, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN));
		Assert.Empty(Play.Exceptions);
	}

	[Fact]
	public void LeavingIsRefusedOnceWhileAChestWaitsToBeOpened()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.CHESTS_SCREEN_ENTER, 30);
		// A fresh title has a free chest waiting, so the first leave tap is refused and the second
		// is let through.
		Assert.True(Main.MetagameManager.IsAnyFreeChestAvailable());
		Play.Tap(cButton.eButton.CHESTS_SCREEN_LEAVE, 30);
		Assert.Equal(cGameManager.eState.CHESTS_SCREEN, Play.State);
		Play.Tap(cButton.eButton.CHESTS_SCREEN_LEAVE, 30);
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Play.State);
		Assert.False(Play.Shown(cPage.ePage.CHESTS_SCREEN));
	}

	[Fact]
	public void AFullSlotRefusesAnotherChest()
	{
		Play.AtTitle();
		Enums.eIsland island = Main.SaveDataPlayer.IslandSelected;
		// The main slot takes one chest, so a second placement there fails.
		Assert.True(Main.MetagameManager.TryPlaceChestInSlot(Enums.eChestType.BRONZE, island, Enums.eChestSlot.SLOT_MAIN));
		Assert.False(Main.MetagameManager.TryPlaceChestInSlot(Enums.eChestType.GOLD, island, Enums.eChestSlot.SLOT_MAIN));
		PutChest(Enums.eChestSlot.SLOT_1, Enums.eChestType.SILVER);
		PutChest(Enums.eChestSlot.SLOT_2, Enums.eChestType.SILVER);
		PutChest(Enums.eChestSlot.SLOT_3, Enums.eChestType.SILVER);
		// With the main slot and SLOT_1 to SLOT_3 all full, placing in any slot fails.
		Assert.False(Main.MetagameManager.TryPlaceChestInAnySlot(Enums.eChestType.GOLD, island));

		Play.Tap(cButton.eButton.CHESTS_SCREEN_ENTER, 30);
		// Opening SLOT_1 while the main slot is full leaves both chests where they are.
		Main.ChestsScreen.m_ChestSlots[0].m_OpenButton.onClick.Invoke();
		Play.Wait(5);
		Assert.Equal(Enums.eChestType.BRONZE, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN));
		Assert.Equal(Enums.eChestType.SILVER, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_1));
	}

	[Fact]
	public void AMainChestWhoseTimerRunsCannotBeOpened()
	{
		Play.AtTitle();
		// Coins start at 0, so any reward would show as a change.
		Main.SaveDataPlayer.Coins = 0;
		Main.MetagameManager.TryPlaceChestInSlot(Enums.eChestType.SILVER, Main.SaveDataPlayer.IslandSelected, Enums.eChestSlot.SLOT_MAIN);
		Play.Tap(cButton.eButton.CHESTS_SCREEN_ENTER, 30);
		Assert.False(Main.ChestsScreen.m_MainChestSlot.m_SkipForFreeButton.gameObject.activeSelf);
		Main.ChestsScreen.m_MainChestSlot.m_OpenButton.onClick.Invoke();
		Play.Wait(30);
		Assert.False(Play.Shown(cPage.ePage.CELEBRATION_SCREEN));
		Assert.Equal(Enums.eChestType.SILVER, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN));
		Assert.Equal(0, Main.SaveDataPlayer.Coins);
	}

	[Fact]
	public void AMainChestWhoseTimerHasRunOutOpensWithItsRewards()
	{
		Play.AtTitle();
		PutChest(Enums.eChestSlot.SLOT_MAIN, Enums.eChestType.SILVER);
		// The main timer is stored as DateTime.ToBinary. Setting it 5 seconds in the past makes
		// the chest openable once the save is reloaded.
		Main.SaveDataPlayer.SetChestDate(Enums.eChestTimer.MAIN, DateTime.Now.AddSeconds(-5).ToBinary());
		Main.SaveDataPlayer.Coins = 0;
		Main.SaveDataPlayer.Gems = 0;
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Play.Tap(cButton.eButton.CHESTS_SCREEN_ENTER, 30);
		Main.ChestsScreen.m_MainChestSlot.m_OpenButton.onClick.Invoke();
		Play.Wait(60);
		Assert.True(Play.Shown(cPage.ePage.CELEBRATION_SCREEN));
		cChestData silver = Main.MetagameManager.GetChestData(Enums.eChestType.SILVER);
		// Coins and gems were zeroed, so the whole amount must fall within the silver chest's
		// minimum and maximum.
		Assert.InRange(Main.SaveDataPlayer.Coins, silver.m_CoinsMinAmount, silver.m_CoinsMaxAmount);
		Assert.InRange(Main.SaveDataPlayer.Gems, silver.m_GemsMinAmount, silver.m_GemsMaxAmount);
		Assert.Equal(Enums.eChestType.NOT_SET, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_MAIN));
	}

	[Fact]
	public void TheFreeChestOpensAndComesBackOnlyWhenItsTimerHasRunOut()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.Coins = 0;
		Play.Tap(cButton.eButton.CHESTS_SCREEN_ENTER, 30);
		Assert.Equal(Enums.eChestType.FREE, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_FREE_1));
		Main.ChestsScreen.m_FreeChestOpenButton.onClick.Invoke();
		Play.Wait(60);
		Assert.True(Play.Shown(cPage.ePage.CELEBRATION_SCREEN));
		cChestData free = Main.MetagameManager.GetChestData(Enums.eChestType.FREE);
		Assert.InRange(Main.SaveDataPlayer.Coins, free.m_CoinsMinAmount, free.m_CoinsMaxAmount);
		Assert.Equal(Enums.eChestType.NOT_SET, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_FREE_1));

		// After opening, the free chest timer starts again, so no free chest is available and its
		// button is hidden.
		Play.Wait(60);
		Assert.True(Main.MetagameManager.GetChestTimeLeft(Enums.eChestType.FREE) > 0f);
		Assert.False(Main.MetagameManager.IsAnyFreeChestAvailable());
		Assert.False(Main.ChestsScreen.m_FreeChestOpenButton.gameObject.activeSelf);

		// Backdating the free timer and restarting refills the free slot with a FREE chest.
		Main.SaveDataPlayer.SetChestDate(Enums.eChestTimer.FREE, DateTime.Now.AddSeconds(-5).ToBinary());
		Main.SaveDataManager.SaveGame();
		Play.Restart();
		Assert.Equal(Enums.eChestType.FREE, Main.SaveDataPlayer.GetChestTypeFromSlot(Enums.eChestSlot.SLOT_FREE_1));
	}
}
