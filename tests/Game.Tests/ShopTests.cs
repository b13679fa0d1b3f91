/*
 * Checks gem spending in the shop. A silver chest bought with enough gems takes its price and
 * shows the celebration page. A gold chest tapped with one gem takes nothing and opens the gems
 * popup.
 */
using Xunit;

public class ShopTests
{
	[Fact]
	public void ASilverChestBoughtWithGemsIsOpenedAtOnce()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.Gems = Main.TweakablesManager.m_SilverPrice + 5;
		Play.Tap(cButton.eButton.SHOP_SCREEN_ENTER);
		Assert.True(Play.Shown(cPage.ePage.SHOP_SCREEN));
		Play.Tap(cButton.eButton.SHOP_SILVER, 60);
		Assert.True(Main.SaveDataPlayer.Gems < Main.TweakablesManager.m_SilverPrice);
		Assert.True(Play.Shown(cPage.ePage.CELEBRATION_SCREEN));
	}

	[Fact]
	public void TooFewGemsOpenTheGemsPopupAndTakeNothing()
	{
		Play.AtTitle();
		Main.SaveDataPlayer.Gems = 1;
		Play.Tap(cButton.eButton.SHOP_SCREEN_ENTER);
		Play.Tap(cButton.eButton.SHOP_GOLD, 30);
		Assert.Equal(1, Main.SaveDataPlayer.Gems);
		Assert.True(Play.Shown(cPage.ePage.NOT_ENOUGH_GEMS_SCREEN));
	}
}
