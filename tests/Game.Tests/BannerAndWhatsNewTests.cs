/*
 * Starts the title with native-side answers passed to Play.AtTitle as JSON and checks which pages
 * appear. No banner shows when none is given, and What's New shows only once per app version. A
 * banner that is defined shows, and its action opens its actionUrl.
 */
using UnityEngine;
using Xunit;

public class BannerAndWhatsNewTests
{
	[Fact]
	public void WithNoBannerFromTheNativeSideNoneIsShown()
	{
		Play.AtTitle("{\"BackendConfiguration\": \"0\"}");
		Play.Wait(30);
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
		Assert.False(Play.Shown(cPage.ePage.UPDATE_BANNER_SCREEN));
	}

	[Fact]
	public void WhatsNewIsShownOncePerAppVersion()
	{
		Play.AtTitle();
		Assert.True(Play.Shown(cPage.ePage.WHATS_NEW_SCREEN));
		Play.Tap(cButton.eButton.WHATS_NEW_CLOSE);
		Assert.False(Play.Shown(cPage.ePage.WHATS_NEW_SCREEN));
		// The restart reloads the saved state, so What's New counts as already seen.
		Play.Restart();
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
		Assert.False(Play.Shown(cPage.ePage.WHATS_NEW_SCREEN));
	}

	[Fact]
	public void ABannerTheNativeSideDefinesShowsOnceConfiguredAndItsActionOpensItsAddress()
	{
		string preview = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "banner-preview.png");
		// A small local file is written so that previewUrl, given as a file URI, points at a file
		// that exists.
		System.IO.File.WriteAllBytes(preview, new byte[] { 137, 80, 78, 71 });
		Play.AtTitle("{\"Util_isOnline\": true, \"BackendConfiguration\": \"0\", \"getUpdateBanner\": [{\"adId\": \"u1\", \"previewUrl\": \"" + new System.Uri(preview)
			+ "\", \"actionUrl\": \"https://store.example/update\", \"impCount\": 3, \"expirationTime\": 604800, \"aHT\": 10}]}");
		Play.Tap(cButton.eButton.WHATS_NEW_CLOSE);
		// The banner can need real time to appear, so this polls up to 100 times, sleeping 10 ms
		// and advancing the game once on each pass.
		for (int i = 0; i < 100 && !Play.Shown(cPage.ePage.UPDATE_BANNER_SCREEN); i++)
		{
			System.Threading.Thread.Sleep(10);
			Play.Wait(1);
		}
		Assert.True(Play.Shown(cPage.ePage.UPDATE_BANNER_SCREEN));
		// URLsOpenedBy collects every URL opened while the tap runs, so exactly one URL, the
		// banner's actionUrl, must come back.
		Assert.Equal(new[] { "https://store.example/update" }, Play.URLsOpenedBy(() => Play.Tap(cButton.eButton.UPDATE_BANNER_ACTION)));
		Assert.Empty(Play.Exceptions);
	}
}
