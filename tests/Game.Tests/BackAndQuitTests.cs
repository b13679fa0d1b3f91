/*
 * Checks that each Escape press closes only the page on top, first country settings back to
 * settings and then settings back to the title.
 */
using UnityEngine;
using Xunit;

public class BackAndQuitTests
{
	[Fact]
	public void TheBackKeyPressesTheOpenPagesBackButton()
	{
		Play.AtTitle();
		Play.Tap(cButton.eButton.SETTINGS_SCREEN_ENTER, 30);
		Play.Tap(cButton.eButton.SETTINGS_COUNTRY_SETTINGS, 30);
		Input.PressKey(KeyCode.Escape);   // the page on top closes first
		Play.Wait(30);
		Assert.False(Play.Shown(cPage.ePage.COUNTRY_SETTINGS_SCREEN));
		Assert.True(Play.Shown(cPage.ePage.SETTINGS_SCREEN));
		// The second press now reaches the settings page that was left underneath.
		Input.PressKey(KeyCode.Escape);
		Play.Wait(30);
		Assert.False(Play.Shown(cPage.ePage.SETTINGS_SCREEN));
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
	}
}
