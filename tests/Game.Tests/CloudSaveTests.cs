/*
 * Tests the cloud save conflict page. ConflictAtTitle sets coins and gems, sends a 409 restore
 * answer and then goes in and out of the build screen, which brings the page up. Continuing takes
 * the cloud values and reloads the scene through SceneLoader. Starting new keeps the local values
 * and is not asked again.
 */
using UnityEngine;
using Xunit;

public class CloudSaveTests
{
	/// <summary>At the title with 10 coins and 3 gems, the backend answers the upload with a conflict and the title comes back.</summary>
	static void ConflictAtTitle()
	{
		EngineStandIn.SceneLoader = scene => Boot.BuildScene();   // as the start program does
		Play.AtTitle();
		Main.SaveDataPlayer.Coins = 10;
		Main.SaveDataPlayer.Gems = 3;
		Play.Tap(cButton.eButton.WHATS_NEW_CLOSE);
		// The answer carries 5000 coins and 70 gems, which differ from the local 10 and 3, so the
		// test can tell which save was kept.
		EngineStandIn.SendMessage("SDKManager", "RestoreResponse", "409:{\"responseCode\":409,\"u\":{\"cs\":5000,\"gs\":70}}");
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 30);
		Play.Tap(cButton.eButton.BUILD_LEAVE, 60);
		Assert.True(Play.Shown(cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN));
	}

	[Fact]
	public void ContinuingWithTheCloudSaveAdoptsItsCoinsAndGemsAndReloads()
	{
		ConflictAtTitle();
		cGameManager before = Main.GameManager;
		Play.Tap(cButton.eButton.CLOUD_SAVE_CONTINUE, 60);
		// Unity's overloaded == makes a destroyed object equal null, so this shows that the reload
		// destroyed the old game manager.
		Assert.True(before == null);
		Assert.Equal(cGameManager.eState.TITLE_SCREEN, Play.State);
		Assert.Equal(5000, Main.SaveDataPlayer.Coins);
		Assert.Equal(70, Main.SaveDataPlayer.Gems);
		Assert.False(Play.Shown(cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN));
		Play.Restart();
		Assert.Equal(5000, Main.SaveDataPlayer.Coins);
	}

	[Fact]
	public void StartingNewKeepsTheLocalSave()
	{
		ConflictAtTitle();
		Play.Tap(cButton.eButton.CLOUD_SAVE_START_NEW);
		Assert.True(Play.Shown(cPage.ePage.START_NEW_GAME_SCREEN));
		Play.Tap(cButton.eButton.CLOUD_SAVE_NEW_GAME_YES);
		Assert.False(Play.Shown(cPage.ePage.START_NEW_GAME_SCREEN));
		Assert.Equal(10, Main.SaveDataPlayer.Coins);
		Assert.Equal(3, Main.SaveDataPlayer.Gems);
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 30);
		Play.Tap(cButton.eButton.BUILD_LEAVE, 60);
		// After starting new, the same trip in and out of the build screen no longer raises the
		// conflict page.
		Assert.False(Play.Shown(cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN));
		Play.Restart();
		Assert.Equal(10, Main.SaveDataPlayer.Coins);
	}
}
