/// <summary>
/// Brings up the cloud-save conflict page when the title comes back on screen. The back end's
/// conflict reply can arrive at any time; the title flow and the results page show the page at
/// their own points, and this covers the title being shown again from the shop, the settings or a
/// popup while a reply is still waiting for the player's choice.
/// </summary>
public class cCloudSaveHelper
{
	public void PageTransitionInStarted( cPage.ePage page )
	{
		if( page != cPage.ePage.TITLE_SCREEN )
		{
			return;
		}

		// Once the player has chosen, the reply is only waiting for the upload that follows, so the
		// page is not asked again; it is not raised twice either.
		if( Main.CloudSaveDataManager.IsWaitingForSaveDataConflictPopup() &&
			!Main.CloudSaveDataManager.IsUserChoiceConfirmed() &&
			!Main.UIManager.IsPageActive( cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN ) &&
			!Main.UIManager.IsPageActive( cPage.ePage.START_NEW_GAME_SCREEN ) )
		{
			Main.UIManager.ShowPage( cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN );
		}
	}

	public void PageTransitionOutStarted( cPage.ePage page )
	{
		// Nothing waits on a page leaving: the choice pages drive the save themselves.
	}
}
