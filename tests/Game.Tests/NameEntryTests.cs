/*
 * Drives the name-entry popup from the settings screen. A confirmed name must be saved, must
 * survive a restart and must complete the name-entry tutorial step. A blank name must leave the
 * saved name, the step and the popup as they were.
 */
using UnityEngine;
using Xunit;

public class NameEntryTests
{
	/// <summary>
	/// Marks the name-entry step incomplete first, so that confirming has a step to complete. It
	/// then types through the last keyboard the game opened and runs five frames before confirm is
	/// tapped.
	/// </summary>
	static void TypeName(string name)
	{
		Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.NAME_ENTRY, false);
		Play.Tap(cButton.eButton.SETTINGS_SCREEN_ENTER);
		Play.Tap(cButton.eButton.SETTINGS_CHANGE_NAME);
		Assert.True(Play.Shown(cPage.ePage.NAME_ENTRY_POPUP_SCREEN));
		Play.Tap(cButton.eButton.NAME_ENTRY_TEXT);
		TouchScreenKeyboard.LastOpened.text = name;
		TouchScreenKeyboard.LastOpened.done = true;
		Play.Wait(5);
		Play.Tap(cButton.eButton.NAME_ENTRY_CONFIRM);
	}

	[Fact]
	public void AConfirmedNameIsSavedAndEndsTheNameEntryStep()
	{
		Play.AtTitle();
		TypeName("Marina");
		Assert.Equal("Marina", Main.SaveDataPlayer.EnteredPlayerName);
		Assert.True(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.NAME_ENTRY));
		Assert.False(Play.Shown(cPage.ePage.NAME_ENTRY_POPUP_SCREEN));
		Play.Restart();
		Assert.Equal("Marina", Main.SaveDataPlayer.EnteredPlayerName);
	}

	[Fact]
	public void AnEmptyNameIsRefused()
	{
		Play.AtTitle();
		string before = Main.SaveDataPlayer.EnteredPlayerName;
		// The name is only spaces, and the test expects this to count as empty, so nothing is
		// saved and the popup stays open.
		TypeName("   ");
		Assert.Equal(before, Main.SaveDataPlayer.EnteredPlayerName);
		Assert.False(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.NAME_ENTRY));
		Assert.True(Play.Shown(cPage.ePage.NAME_ENTRY_POPUP_SCREEN));
	}
}
