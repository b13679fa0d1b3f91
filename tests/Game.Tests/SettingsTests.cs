/*
 * Checks that settings changes persist. The music toggle is saved at once, while a lower quality
 * takes effect only when the settings screen closes, with the frame rate expected at 30. Both must
 * survive a restart.
 */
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

	[Fact]
	public void ALowerQualityIsAppliedWhenTheSettingsCloseAndKeptAfterARestart()
	{
		Play.AtTitle();
		Assert.Equal(cQualityManager.eQuality.HIGH, Main.QualityManager.GetQualityLevel());
		Play.Tap(cButton.eButton.SETTINGS_SCREEN_ENTER);
		Play.Tap(cButton.eButton.SETTINGS_QUALITY);
		// Tapping quality alone leaves the level at HIGH; the change takes effect only when the
		// screen is left.
		Assert.Equal(cQualityManager.eQuality.HIGH, Main.QualityManager.GetQualityLevel());
		Play.Tap(cButton.eButton.SETTINGS_SCREEN_LEAVE, 30);
		Assert.Equal(cQualityManager.eQuality.LOW, Main.QualityManager.GetQualityLevel());
		Assert.Equal(30, UnityEngine.Application.targetFrameRate);
		Play.Restart();
		Assert.Equal(cQualityManager.eQuality.LOW, Main.QualityManager.GetQualityLevel());
	}
}
