/*
 * Runs the title screen's first-time tutorial. The first step the save data marks incomplete
 * decides which menu buttons exist and which one is highlighted, in the order racing introduction,
 * build, first competitive race, chest, jetski upgrade. Update waits two frames so the horizontal
 * layout can arrange the buttons, then freezes the layout and runs the first Refresh. Refresh sets
 * visibility and animators, and OnTransitionInComplete adds the foreground, pointers and
 * interactability limits. Both set m_bClearFTUEOnRefresh, so the next Refresh removes that
 * highlighting before it applies the current step again.
 */
using UnityEngine;
using UnityEngine.UI;

public class cTitleFTUEScreen : MonoBehaviour, IAwake
{
	// The FTUE story beats are checked in order; the first incomplete one decides which buttons and pointers are shown.

	[Header("Buttons")]
    public Button m_DebugButton;								// Stays interactable while the FTUE restricts the other buttons
    public Button m_PlayButton;
    public Button m_BuildButton;
    public Button m_ChestButton;
    public Button m_JetskiButton;
    public Button m_SettingsButton;

	[Header("Pointers")]
	public GameObject m_PlayPointer;							// CTA - Player must complete first event
	public GameObject m_BuildPointer;							// CTA - Player needs to start room building
	public GameObject m_ChestPointer;							// CTA - Player needs to add a chest
	public GameObject m_JetskiPointer;							// CTA - Player needs to tap jetski button and equip

	[Header("Misc")]
	public GameObject m_BuildButton_CTA;						// CTA signposting building button
	public HorizontalLayoutGroup m_HorizontalLayoutGroup;		// Rebuild the horizontal auto layout control

    [Header("Foreground")]
    public GameObject m_Foreground;

    /// <summary>
    /// Taken from the buttons in OnAwake. overrideSorting is switched on to highlight a button and
    /// off to clear it.
    /// </summary>
    private Canvas m_BuildButtonCanvas;
    private Canvas m_ChestButtonCanvas;
    private Canvas m_JetskiButtonCanvas;
    /// <summary>
    /// When true, the next Refresh hides the foreground and every pointer, drops all three sorting
    /// overrides and restores the shared animator on the build, chest and jetski buttons, then
    /// resets itself.
    /// </summary>
    private bool m_bClearFTUEOnRefresh = false;
    /// <summary>
    /// Starts at 1: Update takes it to 0 on the first frame and to -1 on the second, and only then
    /// do Refresh calls stop returning early.
    /// </summary>
    private int m_nDisableLayoutGroupTicker = 1;

    public void OnAwake()
    {
        Main.TitleFTUEScreen = this;
        Main.ClassInitialised( this );

        m_BuildButtonCanvas = m_BuildButton.GetComponent<Canvas>();
        m_ChestButtonCanvas = m_ChestButton.GetComponent<Canvas>();
        m_JetskiButtonCanvas = m_JetskiButton.GetComponent<Canvas>();
    }

    void Update()
	{
		// Once the ticker is below zero this block is skipped, so the freeze happens at most once.
		// If the layout group is already disabled at that point, neither Refresh nor the
		// self-disable happens here.
		if( m_nDisableLayoutGroupTicker >= 0 )
		{
			m_nDisableLayoutGroupTicker--;
			if( m_nDisableLayoutGroupTicker < 0 && m_HorizontalLayoutGroup.enabled )
			{
				// With the group off, the buttons keep the positions it just computed while
				// Refresh hides or shows some of them.
				m_HorizontalLayoutGroup.enabled = false;
				Refresh();
				enabled = false;
			}
		}
	}

	public void Refresh()
	{
		// Calls during the first two frames are dropped, and the deferred Refresh from Update
		// replaces them.
		if( m_nDisableLayoutGroupTicker >= 0 )
		{
			return;
		}

        // This runs before the step branches so that a highlight from a finished step, such as the
        // build button's sorting override, does not carry over.
        if( m_bClearFTUEOnRefresh )
        {
            m_Foreground.SetActive( false );

            m_BuildButtonCanvas.overrideSorting = false;
            m_ChestButtonCanvas.overrideSorting = false;
            m_JetskiButtonCanvas.overrideSorting = false;

            m_PlayPointer.SetActive( false );
            m_BuildPointer.SetActive( false );
            m_ChestPointer.SetActive( false );
            m_JetskiPointer.SetActive( false );

            m_ChestButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
            m_BuildButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
            m_JetskiButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;

            m_bClearFTUEOnRefresh = false;
        }

        m_PlayButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;

        // Only the first incomplete step applies. When all five are complete no branch runs, and
        // button visibility stays as it was.
        if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.RACING_INTRODUCTION ) )
		{
			m_PlayButton.gameObject.SetActive( true );

			//Disable everything but the play button until the player has played first event
			m_BuildButton.gameObject.SetActive(false);
			m_ChestButton.gameObject.SetActive(false);
			m_JetskiButton.gameObject.SetActive(false);
			m_SettingsButton.gameObject.SetActive(false);
        }
		else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.BUILD ) )
		{
			m_PlayButton.gameObject.SetActive( true );

			m_BuildButton.gameObject.SetActive ( true );
            m_BuildButtonCanvas.overrideSorting = true;
            m_BuildButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;

			//Disable all other buttons until the player has followed the build ctas
			m_ChestButton.gameObject.SetActive(false);
			m_JetskiButton.gameObject.SetActive(false);
			m_SettingsButton.gameObject.SetActive(false);

            m_bClearFTUEOnRefresh = true;
        }
		else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.COMPETITIVE_RACING_01 ) )
		{
			m_PlayButton.gameObject.SetActive( true );
            m_PlayButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;

            m_BuildButton.gameObject.SetActive(true);
			
			//Disable chest and jetski until the player has completed first race
			m_ChestButton.gameObject.SetActive(false);
			m_JetskiButton.gameObject.SetActive(false);
			m_SettingsButton.gameObject.SetActive(true);

            m_bClearFTUEOnRefresh = true;
        }
		else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.CHEST ) )
		{
			m_PlayButton.gameObject.SetActive(true);

			m_BuildButton.gameObject.SetActive(true);
			
			m_ChestButton.gameObject.SetActive(true);
            m_ChestButtonCanvas.overrideSorting = true;
            m_ChestButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;

            //Disable the upgrade jetski until chest added to pool
            m_JetskiButton.gameObject.SetActive(false);
			m_SettingsButton.gameObject.SetActive(true);

            m_bClearFTUEOnRefresh = true;
        }
		else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.UPGRADE_JETSKI ) )
		{
			m_PlayButton.gameObject.SetActive(true);
			m_BuildButton.gameObject.SetActive(true);
			m_ChestButton.gameObject.SetActive(true);
			m_JetskiButton.gameObject.SetActive(true);

			//Highlight the jetski button if an upgradeable jetski is owned
			if( Main.GameManager.FindJetskiReadyToUpgrade() != Enums.eJetski.NOT_SET )
			{
				// Invoke looks the method up by its name string, so renaming it breaks this call.
				// It runs 0.1 seconds later.
				Invoke( "ActivateJetskiButtonCanvasOverride", 0.1f );
			}

			m_SettingsButton.gameObject.SetActive(true);

            m_bClearFTUEOnRefresh = true;
        }

		// From finishing the build step until the jetski upgrade step is finished, the build CTA
		// stays hidden. Otherwise it follows whether the current island has an upgrade available,
		// and it is toggled only when the two differ.
		if( Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.BUILD ) && !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.UPGRADE_JETSKI ) )
		{
			m_BuildButton_CTA.SetActive( false );
		}
		else if( m_BuildButton_CTA.activeSelf != Main.IslandManager.IsCurrentIslandUpgradeAvailable() )
		{
			m_BuildButton_CTA.SetActive( !m_BuildButton_CTA.activeSelf );
		}
	}
	
	/// <summary>
	/// Moves the highlight to the jetski button alone. Its canvas override goes on, the chest and
	/// build overrides go off, and it gets the tutorial animator.
	/// </summary>
	private void ActivateJetskiButtonCanvasOverride()
	{
        m_JetskiButtonCanvas.overrideSorting = true;
        m_ChestButtonCanvas.overrideSorting = false;
        m_BuildButtonCanvas.overrideSorting = false;

        m_JetskiButton.animator.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
    }

	/// <summary>
	/// Adds the interactive part of the current step once the screen has finished transitioning in,
	/// using the same step order as Refresh. The first competitive race step adds nothing. The
	/// jetski step applies only while a jetski is ready to upgrade.
	/// </summary>
	public void OnTransitionInComplete()
    {
        if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.RACING_INTRODUCTION ) )
        {
            m_PlayPointer.SetActive( true );

            m_bClearFTUEOnRefresh = true;
        }
        else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.BUILD ) )
        {
            m_PlayButton.interactable = false;

            m_Foreground.SetActive( true );

            m_BuildPointer.SetActive( true );

            m_bClearFTUEOnRefresh = true;
        }
        else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.COMPETITIVE_RACING_01 ) )
        {
            return;
        }
        else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.CHEST ) )
        {
            // The whole page is locked first and only the debug and chest buttons are re-enabled.
            // Reversing the order would lock them again.
            Main.UIManager.TryGetPage( cPage.ePage.TITLE_FTUE_SCREEN ).SetButtonsInteractable( false );
            m_DebugButton.interactable = true;
            m_ChestButton.interactable = true;

            m_Foreground.SetActive( true );

            m_ChestPointer.SetActive( true );

            // A tutorial chest is placed only when both the main slot and slot 1 are empty, so
            // coming back to this step with a chest already present adds no second one.
            if( Main.SaveDataPlayer.GetChestTypeFromSlot( Enums.eChestSlot.SLOT_MAIN ) == Enums.eChestType.NOT_SET && Main.SaveDataPlayer.GetChestTypeFromSlot( Enums.eChestSlot.SLOT_1 ) == Enums.eChestType.NOT_SET )
            {
                Main.MetagameManager.TryPlaceChestInAnySlot( Enums.eChestType.FTUE, Main.SaveDataPlayer.IslandSelected );
            }

            m_bClearFTUEOnRefresh = true;
        }
        else if( !Main.SaveDataPlayer.IsFTUETypeComplete( Enums.eFTUETypes.UPGRADE_JETSKI ) && Main.GameManager.FindJetskiReadyToUpgrade() != Enums.eJetski.NOT_SET ) 
        {
            Main.UIManager.TryGetPage( cPage.ePage.TITLE_FTUE_SCREEN ).SetButtonsInteractable( false );
            m_DebugButton.interactable = true;
            m_JetskiButton.interactable = true;

            m_Foreground.SetActive( true );

            m_JetskiPointer.SetActive( true );

            m_bClearFTUEOnRefresh = true;
        }
    }
}
