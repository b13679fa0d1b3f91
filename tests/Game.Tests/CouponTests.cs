using UnityEngine;
using Xunit;

// The coupon entry and the reward presentation open only when the backend configuration holds "rCE", which comes only
// from VALVATOR.getAppConfiguration() (null on the stand-in); so these tests cover the server's answer as it reaches
// the user state monitor on the SDKManager object.
public class CouponTests
{
	[Fact]
	public void AVerifiedAnswerQueuesItsRewardAndKeepsItAfterARestart()
	{
		Play.AtTitle();
		EngineStandIn.SendMessage("SDKManager", "CouponResponse", "V{\"gems\":30,\"coins\":200}");
		cCouponValue.sContent content;
		Assert.True(cCouponValue.TryGetContent(Main.CouponHelper.GetFirstQueuedReward(), out content));
		Assert.Equal(30, content.gems);
		Assert.Equal(200, content.coins);
		Play.Restart();
		Assert.True(cCouponValue.TryGetContent(Main.CouponHelper.GetFirstQueuedReward(), out content));
		Assert.Equal(30, content.gems);
	}

	[Fact]
	public void ARefusedAnswerQueuesNothing()
	{
		Play.AtTitle();
		int gems = Main.SaveDataPlayer.Gems;
		EngineStandIn.SendMessage("SDKManager", "CouponResponse", "N{\"gems\":30}");
		EngineStandIn.SendMessage("SDKManager", "CouponResponse", "A{\"gems\":30}");
		Play.Wait(15);
		Assert.Null(Main.CouponHelper.GetFirstQueuedReward());
		Assert.Equal(gems, Main.SaveDataPlayer.Gems);
	}
}
