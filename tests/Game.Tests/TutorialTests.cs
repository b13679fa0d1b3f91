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
	}
}
