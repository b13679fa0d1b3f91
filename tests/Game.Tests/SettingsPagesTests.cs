/*
 * Opens pages reachable from the settings and the title and checks that each one closes correctly.
 * Offline, the EULA, the policy, the news and the video gallery must each show the connection page
 * instead. The country and consent tests read back what was handed to the native side.
 */
using UnityEngine;
using Xunit;

public class SettingsPagesTests
{
	static void AtSettings(string native = null)
	{
		Play.AtTitle(native);
		Play.Tap(cButton.eButton.SETTINGS_SCREEN_ENTER, 30);
		Assert.True(Play.Shown(cPage.ePage.SETTINGS_SCREEN));
	}

	[Fact]
	public void TheCreditsPageOpensAndClosesOverTheSettings()
	{
		AtSettings();
		Play.Tap(cButton.eButton.CREDITS_SCREEN_ENTER, 30);
		Assert.True(Play.Shown(cPage.ePage.CREDITS_SCREEN));
		Play.Tap(cButton.eButton.CREDITS_SCREEN_LEAVE, 30);
		Assert.False(Play.Shown(cPage.ePage.CREDITS_SCREEN));
		Assert.True(Play.Shown(cPage.ePage.SETTINGS_SCREEN));
	}

	[Fact]
	public void OfflineTheEulaAndThePrivacyPolicyShowTheConnectionPageInsteadOfABrowser()
	{
		AtSettings();
		// URLsOpenedBy collects each Application.OpenURL log during the taps, so an empty result
		// means no browser page was opened.
		Assert.Empty(Play.URLsOpenedBy(() => EachShowsTheConnectionPageWhichCloses(cButton.eButton.SETTINGS_EULA, cButton.eButton.SETTINGS_POLICY)));
	}

	/// <summary>
	/// Taps each button in turn, and the connection page must open and then close before the next
	/// button is tapped.
	/// </summary>
	static void EachShowsTheConnectionPageWhichCloses(params cButton.eButton[] buttons)
	{
		foreach (cButton.eButton button in buttons)
		{
			Play.Tap(button, 30);
			Assert.True(Play.Shown(cPage.ePage.INTERNET_CONNECTION_SCREEN));
			Play.Tap(cButton.eButton.INTERNET_CONNECTION_CLOSE, 30);
			Assert.False(Play.Shown(cPage.ePage.INTERNET_CONNECTION_SCREEN));
		}
	}

	[Fact]
	public void OfflineTheNewsAndTheVideoGalleryShowTheConnectionPageWhichCloses()
	{
		Play.AtTitle();
		EachShowsTheConnectionPageWhichCloses(cButton.eButton.NEWS_SHOW, cButton.eButton.VIDEO_GALLERY_SHOW);
	}

	[Fact]
	public void AChosenCountryIsHandedToTheNativeSideWhenItsPageCloses()
	{
		AtSettings();
		Play.Tap(cButton.eButton.SETTINGS_COUNTRY_SETTINGS, 30);
		// Country rows are found by their code among the scene's cCountrySelectAction objects and
		// clicked directly through their UI Button.
		cCountrySelectAction france = System.Array.Find(Object.FindObjectsOfType<cCountrySelectAction>(), row => row.m_CountryCode == "FR");
		france.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Play.Tap(cButton.eButton.COUNTRY_SETTINGS_LEAVE, 30);
		Assert.False(Play.Shown(cPage.ePage.COUNTRY_SETTINGS_SCREEN));
		Assert.Equal("France", Main.PlayerSettings.CountryName);
	}

	[Fact]
	public void TheConsentPagesSubmitHandsTheChoicesToTheNativeSide()
	{
		// The device answers give one ads provider with consent not yet given, so selecting all
		// and submitting must turn it to true.
		AtSettings("""{"isAgeGatePassed": true, "isGdprConsentRequired": true, "getGdprConsentProviders": [{"id": "ads", "displayName": "Ads", "consentProvided": false}]}""");
		Play.Tap(cButton.eButton.SETTINGS_GDPR_CONSENT, 30);
		Assert.True(Boot.TapNamed("m_SelectAllButton", 1));
		Assert.True(Boot.TapNamed("m_SubmitButton", 1));
		Play.Wait(30);
		Assert.False(Play.Shown(cPage.ePage.G_D_P_R_SETTINGS_SCREEN));
		Assert.Contains("\"consentProvided\":true", VALVATOR.getGdprConsentProviders(2));
	}
}
