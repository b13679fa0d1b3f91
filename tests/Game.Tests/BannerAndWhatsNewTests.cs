using UnityEngine;
using Xunit;

public class BannerAndWhatsNewTests
{
	[Fact]
	public void WithNoBannerFromTheNativeSideNoneIsShown()
	{
		Play.AtTitle();
		EngineStandIn.SendMessage("SDKManager", "BackendConfiguration", "0");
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
		Play.Restart();
		Assert.True(Play.Shown(cPage.ePage.TITLE_SCREEN));
		Assert.False(Play.Shown(cPage.ePage.WHATS_NEW_SCREEN));
	}
}
