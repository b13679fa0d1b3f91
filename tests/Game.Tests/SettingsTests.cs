using Xunit;

public class SettingsTests
{
	[Fact]
	public void TogglingMusicIsSavedAndKeptAfterARestart()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.SETTINGS_SCREEN_ENTER);
		Assert.True(Play.Shown(cPage.ePage.SETTINGS_SCREEN));
		Play.Tap(cButton.eButton.TOGGLE_MUSIC);
		Assert.True(Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO));
		Play.Restart();
		Assert.True(Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO));
	}
}
