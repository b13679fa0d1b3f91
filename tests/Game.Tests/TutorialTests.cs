using Xunit;

public class TutorialTests
{
	[Fact]
	public void TheFirstRunPlaysTheIntroThenTheRacingTutorialWhichIsDoneOnceFinished()
	{
		Play.Fresh();
		Assert.Equal(cGameManager.eState.INTRO_SCENE, Play.State);
		Play.Wait(400);
		Assert.True(Main.SaveDataPlayer.HasShownIntroScene());
		Assert.Equal(cGameManager.eState.PLAYING, Play.State);
		Assert.False(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION));
		Play.CrossFinishLine();
		Play.Wait(120);
		Assert.True(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.RACING_INTRODUCTION));
		Assert.False(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01));
		Play.Tap(cButton.eButton.RESULTS_CONTINUE, 100);
		Assert.True(Play.Shown(cPage.ePage.TITLE_FTUE_SCREEN));
		Play.Tap(cButton.eButton.TITLE_BUILD_ENTER, 60);
		Assert.True(Play.Shown(cPage.ePage.BUILD_SCREEN));
		Assert.Empty(Play.Exceptions);
	}
}
