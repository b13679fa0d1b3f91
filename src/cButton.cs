/*
 * Turns a Unity UI Button into one entry of a game-wide command table. Each instance carries an
 * eButton value set in the inspector, and every click runs ButtonPressed. ButtonPressed does some
 * shared steps and then picks a case in a switch that calls the Main singletons to show or hide
 * pages and popups, change game state, start purchases or rewarded videos, or flip settings. Awake
 * hooks the Button's onClick to ButtonPressed. OnEnable and OnDisable add and remove the instance
 * with the back-button manager when m_RespondToBackButton is set. That lets a back press reach
 * BackButtonPressed, which replays the same click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using TMPro;


using ElneRex;

using ElneRex.ZendeNor;
using ElneRex.UI;

/// <summary>
/// Implements IUIBackButtonListener through BackButtonPressed, with RegisterBackButton and
/// DeregisterBackButton used to join and leave the manager.
/// </summary>
public class cButton : MonoBehaviour, IUIBackButtonListener
{
  /// <summary>
  /// Unity stores enum fields in scenes and prefabs as their integer value. Reordering, inserting
  /// or removing members would silently change which action every placed button performs, so new
  /// members belong just before COUNT. NOT_SET is 0, the default for a freshly added component, so
  /// an unassigned button reaches the error case.
  /// </summary>
  public enum eButton
  {
    NOT_SET = 0,
    GAME_RESULT_SHARE,
    SHARE_CHARACTER_SHARE,
    FB_INVITE,
    NEWS_SHOW,
    NEWS_OK,
    NEWS_CLOSE,
    RATE_ME_SCREEN_OK,
    RATE_ME_SCREEN_LATER,
    ALLOW_NOTIFICATIONS_OK,
    ALLOW_NOTIFICATIONS_LATER,
    TOGGLE_REPLAY_KIT,
    TOGGLE_MUSIC,
    TOGGLE_SFX,
    SETTINGS_SCREEN_ENTER,
    SETTINGS_SCREEN_LEAVE,
    CREDITS_SCREEN_ENTER,
    CREDITS_SCREEN_LEAVE,
    NATIVE_SERVICE_LOGIN,
    SHOW_LEADERBOARDS,
    SHARE_CHARACTER_LEAVE,
    VIEW_ACHIEVEMENTS,
    QUALITY_SETTINGS_ENTER,
    QUALITY_SETTINGS_LEAVE,
    ADS_NO_THANKS,
    ADS_WATCH_AD,
    ADS_REMOVE,
    REMOVE_ADS_BACK,
    TITLE_SCREEN_PLAY,
    FREE_GIFT_ENTER,
    FREE_GIFT_LEAVE,
    CHARACTER_SELECT_ENTER,
    CHARACTER_SELECT_LEAVE,
    GAMEPLAY_PAUSE,
    GAME_RESULTS_PLAY,
    GAME_RESULTS_LEAVE,
    TITLE_TO_JETSKI_UPGRADES_ENTER,
    JETSKI_UPGRADES_LEAVE,
    JETSKI_UPGRADES_INFO_POPUP_LEAVE,
    CHESTS_SCREEN_ENTER,
    TITLE_BUILD_ENTER,
    CHESTS_SCREEN_LEAVE,
    BUILD_LEAVE,
    CHEST_PREVIEW_POPUP_CLOSE,
    CHEST_PREVIEW_POPUP_START,
    TITLE_NEXT_ISLAND,
    TITLE_PREV_ISLAND,
    SHOP_SCREEN_LEAVE,
    SHOP_SCREEN_ENTER,
    BUILD_BUY_HOUSE,
    BUILD_BUY_PROPS,
    CHARACTER_SELECT_LEFT,
    CHARACTER_SELECT_RIGHT,
    CHARACTER_SELECT,
    TITLE_DEBUG_MENU,
    BUY_ISLAND,
    SETTINGS_FACEBOOK,
    SETTINGS_REMINDERS,
    SETTINGS_QUALITY,
    SETTINGS_ADS,
    SETTINGS_ANALYTICS,
    SETTINGS_PRIVACY,
    SETTINGS_CONTACT,
    SHOP_SILVER,
    SHOP_GOLD,
    SHOP_PLATINUM,
    SHOP_BUNDLE,
    SHOP_GEMS1,
    SHOP_GEMS2,
    SHOP_GEMS3,
    SHOP_GEMS4,
    SHOP_GEMS5,
    SHOP_GEMS6,
    NOT_ENOUGH_GEMS_CLOSE,
    UPGRADE_CHEST,
    CHEST_REWARD_CLOSE,
    OPEN_RACE_CHEST,
    RESULTS_CLOSE,
    RESULTS_CHESTS_ENTER,
    RESULTS_BUILD_ENTER,
    RACEENTRY_CANCEL,
    BOSSRACEENTRY_CANCEL,
    CUSTOMISATION_ENTER,
    CUSTOMISATION_LEAVE,
    CUSTOMISATION_TO_JETSKI,
    SETTINGS_EULA,
    SETTINGS_POLICY,
    SETTINGS_EPRIVACY,
    SETTINGS_PRIVACY_CLOSE,
    SETTINGS_EPRIVACY_CLOSE,
    NOT_ENOUGH_COINS_CLOSE,
    NOT_ENOUGH_COINS_PURCHASE,
    NOT_ENOUGH_GEMS_PURCHASE,
    PAUSE_OPEN,
    PAUSE_CLOSE,
    PAUSE_GIVE_UP,
    RESULTS_CONTINUE,
    AGEGATE_SELECT,
    GENDER_SELECT_MALE,
    GENDER_SELECT_FEMALE,
    GENDER_SELECT_NONE,
    CHARACTER_SELECT_UNLOCK,
    UPGRADE_PROMPT_CLOSE,
    UPGRADE_PROMPT_ACCEPT,
    BUILD_FTUE_POPUP_ACCEPT,
    CHEST_FTUE_POPUP_ACCEPT,
    TITLE_FTUE_POPUP_ACCEPT,
    RATE_ME_SCREEN_NEVER,
    JETSKI_FTUE_POPUP_ACCEPT,
    RESULTS_RETRY,
    RATE_ME_SCREEN_X_BUTTON,
    RESULTS_TO_JETSKI_UPGRADES_ENTER,
    CLOUD_SAVE_CONTINUE,
    CLOUD_SAVE_START_NEW,
    BUILD_HOUSE_WITH_VIDEO,
    JETSKI_SELECT_OPEN,
    JETSKI_SELECT_CLOSE,
    JETSKI_SELECT_SELECT,
    JETSKI_SELECT_UPGRADE,
    JETSKI_SELECT_LEFT,
    JETSKI_SELECT_RIGHT,
    SETTINGS_NOTIFICATIONS,
    SETTINGS_COUNTRY_SETTINGS,
    COUNTRY_SETTINGS_LEAVE,
    SETTINGS_CHANGE_NAME,
    QUIT_YES,
    QUIT_NO,
    CLOUD_SAVE_NEW_GAME_YES,
    CLOUD_SAVE_NEW_GAME_NO,
    SELECT_COUNTRY,
    E_PRIVACY,
    INTERNET_CONNECTION_CLOSE,
    NAME_ENTRY_CLOSE,
    SKIP_FTUE_AND_INTRO,
    BUILD_PROPS_WITH_VIDEO,
    VIDEO_GALLERY_SHOW,
    UPDATE_BANNER_CLOSE,
    UPDATE_BANNER_ACTION,
    DAILY_PLAY_OK,
    DAILY_PLAY_COLLECT,
    RESTORE_PURCHASES,
    SETTINGS_PRIVO,
    SETTINGS_PRIVO_CLOSE,
    PRIVO,
    JETSKI_SELECT_TO_CHEST_SCREEN,
    SETTINGS_GDPR_CONSENT,
    BOSS_BAR,
    GDPR_CONSENT_YES,
    GDPR_CONSENT_NO,
    SETTINGS_GDPR_CONSENT_CLOSE,
    GDPR_CONSENT_PROVIDER,
    GEMS_PURCHASE_CLOSE,
    SETTINGS_ENTER_COUPON_CODE,
    NAME_ENTRY_CONFIRM,
    NAME_ENTRY_TEXT,
    COUPON_ENTRY_CLOSE,
    COUPON_ENTRY_CONVERT,
    COUPON_ENTRY_TEXT,
    RACE_TYPE_SCREEN_X_BUTTON,
    RACE_TYPE_BUTTON,
    CHANGE_RACE_TYPE,
    SHOP_JETSKI_1,
    SHOP_JETSKI_2,

    JETSKI_SELECT_BUY,

    TOGGLE_FPS,

    RACE_TYPE_ANNOUNCEMENT_CLOSE,

    WHATS_NEW_CLOSE,
    CHARACTER_SELECT_PURCHASE,
    TOGGLE_PRERENDERED_OCEAN,
    /// <summary>
    /// COUNT stays last, so its numeric value equals the number of buttons listed above it.
    /// </summary>
    COUNT
  };

  /// <summary>
  /// Picks the case that runs in ButtonPressed. Its enum name is also written to
  /// ScreenEventHelper.LastButton on every press.
  /// </summary>
  public eButton m_Button;
  /// <summary>
  /// Read each time RegisterBackButton, DeregisterBackButton or BackButtonPressed runs, so set it
  /// before the object is enabled and leave it alone while enabled. That keeps the registration in
  /// OnEnable paired with the removal in OnDisable.
  /// </summary>
  public bool m_RespondToBackButton = false;
  public bool m_bAccessButtonGlobally = false; //for widgets that might not be enabled all the time
  
  [Header("TvOS only")]
  public bool m_bSelectedOnScreenEnter = false;
  public bool m_EnableAutomaticNavigation = true;


  /// <summary>
  /// Cached in Awake. BackButtonPressed uses it to refuse back presses while the Button is not
  /// interactable.
  /// </summary>
  private Button m_ButtonComponent;

  /// <summary>
  /// Awake runs before the first OnEnable, so the Button is cached before the back-button manager
  /// can ever call in. A Button must sit on the same GameObject: without one GetComponent returns
  /// null and the AddListener call throws.
  /// </summary>
  void Awake()
  {
    m_ButtonComponent = GetComponent<Button>();
    m_ButtonComponent.onClick.AddListener(ButtonPressed);
  }

  /// <summary>
  /// Registration follows the active state, so the back-button manager holds this button only while
  /// it is enabled.
  /// </summary>
  void OnEnable()
  {
    RegisterBackButton();
  }

  void OnDisable()
  {
    DeregisterBackButton();
  }


  /// <summary>
  /// Does nothing when the flag is off or no BackButtonManager exists. It is public, so it can also
  /// be called outside OnEnable.
  /// </summary>
  public void RegisterBackButton()
  {
    if ( m_RespondToBackButton && Main.BackButtonManager != null )
    {
      Main.BackButtonManager.RegisterBackButton( this );
    }
  }


  /// <summary>
  /// Mirror of RegisterBackButton with the same two guards. A button skipped at registration is
  /// also skipped here.
  /// </summary>
  public void DeregisterBackButton()
  {
    if ( m_RespondToBackButton && Main.BackButtonManager != null )
    {
      Main.BackButtonManager.DeRegisterBackButton( this );
    }
  }


  /// <summary>
  /// Accepts a back press only when the button opts in, is active in the hierarchy, its Button is
  /// interactable and no UI page transition is running. It then behaves exactly like a click and
  /// returns true; otherwise it returns false and does nothing. The game-manager transition check
  /// is not made here but inside ButtonPressed.
  /// </summary>
  public bool BackButtonPressed()
  {      
    if ( m_RespondToBackButton && gameObject.activeInHierarchy && m_ButtonComponent.IsInteractable() && !Main.UIManager.IsTransitioning() )
    {
      ButtonPressed();

      return true;
    }
    else
    {
      return false;
    }
  }


  /// <summary>
  /// Shared entry point for onClick and accepted back presses. Every button, NOT_SET included,
  /// first gets the click sound, an input reset, a voice-over stop (with two exceptions) and a
  /// LastButton update. Only then does the switch run the button's own action.
  /// </summary>
  public void ButtonPressed()
  {
    // Checked before anything else, so a press during a game-state transition plays no sound and
    // changes nothing.
    if (Main.GameManager.IsTransitioning())
    {
      return;
    }

    Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON);

    Main.InputManager.ResetInput();

    // Voice-over keeps playing only when entering or leaving the build screen. Every other button
    // cuts it off before acting.
    if (m_Button != eButton.TITLE_BUILD_ENTER && m_Button != eButton.BUILD_LEAVE)
    {
      Main.AudioManager.StopVO();
    }

    // Recorded before the switch, so the handlers and whatever they call can already read this
    // button. SETTINGS_CHANGE_NAME and SETTINGS_ENTER_COUPON_CODE clear it again.
    Main.ScreenEventHelper.LastButton = m_Button.ToString();

    switch ( m_Button )
    {
      case eButton.NOT_SET :
      {
        // Logs the GameObject name so the unassigned button can be found in the hierarchy.
        Debug.LogError("Button not set! " + gameObject.name);
        break;
      }

      //Title screen
      case eButton.TITLE_SCREEN_PLAY :
      {
        // While the current race type has not been viewed, the announcement page is shown instead
        // of starting a race; RACE_TYPE_ANNOUNCEMENT_CLOSE later continues from the title state.
        // Otherwise a pending title FTUE is cleared, if SELECT_NEW_JETSKI is not yet complete,
        // before the transition to PREPARING_RACE.
        Enums.eRaceTypes raceType = Main.SaveDataPlayer.CurrentRaceType;

        if (Main.SaveDataPlayer.HasRaceTypeBeenViewed(raceType))
        {
          if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SELECT_NEW_JETSKI))
          {
            Main.TitleScreen.ClearFTUE();
          }

          Main.GameManager.TransitionToState(cGameManager.eState.PREPARING_RACE, true);
        }
        else
        {
          Main.UIManager.ShowPage(cPage.ePage.RACE_TYPE_ANNOUNCEMENT_SCREEN);
        }


        break;
      }
      case eButton.CHARACTER_SELECT_ENTER :
      {
        // The state is started before the title and boss bar pages are hidden. Leaving goes
        // through CharacterSelectScreen.Close rather than a state change made here.
        Main.GameManager.StartState(cGameManager.eState.CHARACTER_SELECT_DISPLAY);
        Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.BOSS_BAR_SCREEN);
        break;
      }
      case eButton.CHARACTER_SELECT_LEAVE :
      {
        Main.CharacterSelectScreen.Close();
        break;
      }
      case eButton.SETTINGS_SCREEN_ENTER :
      {
        // Settings can be opened from the normal title page or its FTUE variant. If the normal
        // page is active, it and the boss bar are hidden; otherwise the FTUE page is hidden.
        // CHESTS_SCREEN_ENTER, TITLE_TO_JETSKI_UPGRADES_ENTER and JETSKI_SELECT_OPEN repeat this
        // pattern.
        if (Main.UIManager.IsPageActive(cPage.ePage.TITLE_SCREEN))
        {
          Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
          Main.UIManager.HidePage(cPage.ePage.BOSS_BAR_SCREEN);
        }
        else
        {
          Main.UIManager.HidePage(cPage.ePage.TITLE_FTUE_SCREEN);
        }

        Main.UIManager.ShowPage(cPage.ePage.SETTINGS_SCREEN);
        break;
      }
      case eButton.SETTINGS_SCREEN_LEAVE :
      {
        // Returns by restarting the TITLE_SCREEN state rather than re-showing the title pages
        // directly.
        Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.SETTINGS_SCREEN);
        break;
      }
      case eButton.TOGGLE_REPLAY_KIT :
      {
        // Does nothing where ReplayKit is unavailable. Otherwise the saved flag is inverted. When
        // it was on, a running recording is stopped first, so switching the feature off does not
        // leave a recording going.
        if (Main.FatApp.IsReplayKitAvailable())
        {
          bool hasEnabled = Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT);

          //If we are recording then we should stop and we can't do that unless we've enabled it in the first place so don't check in that order!
          if (hasEnabled)
          {
            if (Main.FatApp.IsReplayKitRecording())
            {
              Main.FatApp.ReplayKitStopRecording();
            }
          }

          Main.SaveDataPlayer.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT, !hasEnabled);
        }
        break;
      }
      case eButton.TOGGLE_MUSIC :
      {
        Main.SettingsScreen.ToggleMusic();
        break;
      }
      case eButton.TOGGLE_SFX :
      {
        // The click at the top of ButtonPressed already played before the toggle.
        Main.SettingsScreen.ToggleSound();
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON); //So we can test our new SFX level...
        break;
      }

      case eButton.TOGGLE_FPS :
      {
        // As with TOGGLE_SFX, the click plays twice: once before the toggle and once after it.
        Main.SettingsScreen.ToggleFPS();
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON); 
        break;
      }

      case eButton.TOGGLE_PRERENDERED_OCEAN:
      {
        Main.SettingsScreen.TogglePrerenderedOcean();
        break;
      }

      case eButton.CREDITS_SCREEN_ENTER :
      {
        Main.UIManager.ShowPage(cPage.ePage.CREDITS_SCREEN);
        break;
      }
      case eButton.CREDITS_SCREEN_LEAVE :
      {
        Main.UIManager.HidePage(cPage.ePage.CREDITS_SCREEN);
        break;
      }
      case eButton.NATIVE_SERVICE_LOGIN:
      {
        Main.SettingsScreen.Login();
        break;
      }
      case eButton.VIEW_ACHIEVEMENTS :
      {
        cNativeSocial.Agent.ShowAchievements();
        break;
      }
      case eButton.SHOW_LEADERBOARDS :
      {
        // The leaderboard is chosen by the identifier string passed here.
        cNativeSocial.Agent.ShowLeaderboard("Main");
        break;
      }
      case eButton.ALLOW_NOTIFICATIONS_LATER:
      {
        // A refusal is reported straight to the notification manager, while the OK path below only
        // queues a request through the game manager. Both hide the popup.
        Main.UserNotificationManager.PlayerResponse_DenyNotifications();
        Main.PopupManager.HidePopup(cPopupManager.ePopup.ALLOW_NOTIFICATIONS);
        break;
      }
      case eButton.ALLOW_NOTIFICATIONS_OK:
      {
        Main.GameManager.QueueRequestNotifications();
        Main.PopupManager.HidePopup(cPopupManager.ePopup.ALLOW_NOTIFICATIONS);
        break;
      }
      case eButton.RATE_ME_SCREEN_OK:
      case eButton.RATE_ME_SCREEN_LATER:
      case eButton.RATE_ME_SCREEN_NEVER:
      case eButton.RATE_ME_SCREEN_X_BUTTON:
      {
        // All four rate-me buttons share this block. Each logs a screen-exit event tagged with its
        // choice. OK asks the manager to rate; the others decline. NEVER, the final else, also
        // maxes the stored show count before declining. The popup is hidden in every case.
        if (m_Button == eButton.RATE_ME_SCREEN_OK)
        {
          VALVATOR.addEvent("screen-exit", "screen-rate-this-app", null, "rate-it", null, null, null, null, null, true);
          Main.RateMeManager.PlayerResponse_DoRateMe();
        }
        else if (m_Button == eButton.RATE_ME_SCREEN_LATER)
        {
          VALVATOR.addEvent("screen-exit", "screen-rate-this-app", null, "not-now", null, null, null, null, null, true);
          Main.RateMeManager.PlayerResponse_DontRateMe();
        }
        else if (m_Button == eButton.RATE_ME_SCREEN_X_BUTTON)
        {
          VALVATOR.addEvent("screen-exit", "screen-rate-this-app", null, "x-button", null, null, null, null, null, true);
          Main.RateMeManager.PlayerResponse_DontRateMe();
        }
        else
        {
          VALVATOR.addEvent("screen-exit", "screen-rate-this-app", null, "dont-like", null, null, null, null, null, true);          
          Main.SaveDataStats.MaxRateMeShowCount();
          Main.RateMeManager.PlayerResponse_DontRateMe();
        }
        Main.PopupManager.HidePopup(cPopupManager.ePopup.RATE_ME_SCREEN_TITLE);
        break;
      }

      case eButton.NEWS_CLOSE:
      {
        break;
      }

      case eButton.NEWS_OK:
      {
        break;
      }

      case eButton.NEWS_SHOW:
      {
        // Needs a connection. Offline, the internet-connection page is shown instead, and
        // INTERNET_CONNECTION_CLOSE dismisses it.
        if (VALVATOR.isOnline())
        {
          Main.AdvertsManager.ShowManualNews();
        }
        else
        {
          Main.UIManager.ShowPage(cPage.ePage.INTERNET_CONNECTION_SCREEN);
        }
        break;
      }
      case eButton.GAME_RESULT_SHARE :
      {
        //Take screenshot and show the share UI with it.
        Main.UIManager.m_UICamera.GetComponent<cScreenShotHelper>().TakeScreenshot(eButton.GAME_RESULT_SHARE);
        break;
      }
      case eButton.SHARE_CHARACTER_SHARE :
      {
        // Each share button passes its own eButton value to the screenshot helper. The UI camera
        // must carry a cScreenShotHelper, or GetComponent returns null and the call throws.
        Main.UIManager.m_UICamera.GetComponent<cScreenShotHelper>().TakeScreenshot(eButton.SHARE_CHARACTER_SHARE);
        break;
      }
      //End game results screen
      case eButton.GAME_RESULTS_LEAVE :
      {
        // Leaving results hides the results page, force-hides the leaderboard and then starts the
        // title state. RESULTS_CLOSE and RESULTS_CONTINUE do exactly the same.
        Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
        Main.UIManager.ForceHidePage(cPage.ePage.LEADER_BOARD_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        break;
      }
      case eButton.GAME_RESULTS_PLAY :
      {
        // Same race-type gate as TITLE_SCREEN_PLAY, but the results pages are hidden only when the
        // race actually starts. With m_bRandomRaceIsland off, PREPARING_RACE is started directly;
        // with it on, the game goes through TransitionToState instead.
        Enums.eRaceTypes raceType = Main.SaveDataPlayer.CurrentRaceType;

        if (Main.SaveDataPlayer.HasRaceTypeBeenViewed(raceType))
        {
          Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
          Main.UIManager.ForceHidePage(cPage.ePage.LEADER_BOARD_SCREEN);

          if (!Main.TweakablesManager.m_bRandomRaceIsland)
          {
            Main.GameManager.StartState(cGameManager.eState.PREPARING_RACE);
          }
          else
          {
            Main.GameManager.TransitionToState(cGameManager.eState.PREPARING_RACE, true);
          }          
        }
        else
        {
          Main.UIManager.ShowPage(cPage.ePage.RACE_TYPE_ANNOUNCEMENT_SCREEN);
        }
        break;
      }
      case eButton.TITLE_TO_JETSKI_UPGRADES_ENTER :
      {
        // The customisation scene is enabled before JETSKI_SELECT starts. CUSTOMISATION_LEAVE and
        // JETSKI_FTUE_POPUP_ACCEPT turn it off again, while JETSKI_SELECT_OPEN reaches the same
        // state without enabling it.
        Main.IslandManager.SetCustomisationSceneEnabled(true);

        if (Main.UIManager.IsPageActive(cPage.ePage.TITLE_SCREEN))
        {
          Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
          Main.UIManager.HidePage(cPage.ePage.BOSS_BAR_SCREEN);
        }
        else
        {
          Main.UIManager.HidePage(cPage.ePage.TITLE_FTUE_SCREEN);
        }

        Main.GameManager.StartState(cGameManager.eState.JETSKI_SELECT);
        break;
      }
      case eButton.RESULTS_TO_JETSKI_UPGRADES_ENTER :
      {
        // Coming from results, the customisation scene is not touched.
        Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
        Main.UIManager.ForceHidePage(cPage.ePage.LEADER_BOARD_SCREEN);

        Main.GameManager.StartState(cGameManager.eState.JETSKI_SELECT);
        break;
      }
      case eButton.JETSKI_UPGRADES_LEAVE :
      {
        Main.UIManager.HidePage(cPage.ePage.JETSKI_SELECT_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        break;
      }
      case eButton.JETSKI_UPGRADES_INFO_POPUP_LEAVE :
      {
        Main.UIManager.HidePage(cPage.ePage.JETSKI_POPUP_SCREEN);
        break;
      }
      case eButton.CHESTS_SCREEN_ENTER :
      {
        if (Main.UIManager.IsPageActive(cPage.ePage.TITLE_SCREEN))
        {
          Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
          Main.UIManager.HidePage(cPage.ePage.BOSS_BAR_SCREEN);
        }
        else
        {
          Main.UIManager.HidePage(cPage.ePage.TITLE_FTUE_SCREEN);
        }

        Main.GameManager.StartState(cGameManager.eState.CHESTS_SCREEN);
        break;
      }
      case eButton.TITLE_BUILD_ENTER :
      {
        // Hides both title page variants without checking which one is active. The boss bar is not
        // hidden here.
        Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.TITLE_FTUE_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.BUILD_SCREEN);
        break;
      }
      case eButton.CHESTS_SCREEN_LEAVE :
      {
        // Leaving is refused when TryExitScreen returns false. The chests page then stays up and
        // the state does not change.
        if (Main.ChestsScreen.TryExitScreen())
        {
          Main.UIManager.HidePage(cPage.ePage.CHESTS_SCREEN);
          Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        }
        break;
      }
      case eButton.BUILD_LEAVE :
      {
        Main.UIManager.HidePage(cPage.ePage.BUILD_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        break;
      }
      case eButton.CHEST_PREVIEW_POPUP_CLOSE :
      {
        Main.PopupManager.HidePopup(cPopupManager.ePopup.CHEST_INFO);
        break;
      }
      case eButton.CHEST_PREVIEW_POPUP_START :
      {
        // The chest timer starts before the popup closes.
        Main.ChestsScreen.StartChestTimer();
        Main.PopupManager.HidePopup(cPopupManager.ePopup.CHEST_INFO);
        break;
      }
      case eButton.TITLE_NEXT_ISLAND :
      {
        // Also blocked during UI page transitions, on top of the game-manager check. The early
        // return comes after the shared click sound and LastButton update. The island index moves
        // first, then the camera plays its outgoing animation, world call-to-action items are
        // turned off, and the reverse transition page is shown.
        if (Main.UIManager.IsTransitioning())
        {
          return;
        }

        Main.IslandManager.MoveToNextTitleScreenIsland();
        Main.Camera.m_TitleCameraAnimation.PlayTitleTransitionRightOut();
        Main.TitleScreen.TurnOffWorldCTAs();

        Main.UIManager.ShowPage(cPage.ePage.TITLE_TRANSITION_REVERSE_SCREEN);
        break;
      }
      case eButton.TITLE_PREV_ISLAND :
      {
        // Same sequence as TITLE_NEXT_ISLAND in the other direction, ending on the plain
        // transition page.
        if (Main.UIManager.IsTransitioning())
        {
          return;
        }

        Main.IslandManager.MoveToPreviousTitleScreenIsland();
        Main.Camera.m_TitleCameraAnimation.PlayTitleTransitionLeftOut();
        Main.TitleScreen.TurnOffWorldCTAs();

        Main.UIManager.ShowPage(cPage.ePage.TITLE_TRANSITION_SCREEN);
        break;
      }

      //Shop screen
      case eButton.SHOP_SCREEN_LEAVE :
      {
        // SHOP_SCREEN_ENTER hides pages but leaves the game state alone, so m_State still names
        // the screen the shop was opened over. That screen's page is shown again. Any other state
        // falls back to refreshing and showing the title and boss bar pages.
        Main.UIManager.HidePage(cPage.ePage.SHOP_SCREEN);

        if (Main.GameManager.m_State == cGameManager.eState.CHESTS_SCREEN)
        {
          Main.UIManager.ShowPage(cPage.ePage.CHESTS_SCREEN);
        }
        else if (Main.GameManager.m_State == cGameManager.eState.BUILD_SCREEN)
        {
          Main.UIManager.ShowPage(cPage.ePage.BUILD_SCREEN);
        }
        else if (Main.GameManager.m_State == cGameManager.eState.CHARACTER_SELECT_DISPLAY)
        {
          Main.UIManager.ShowPage(cPage.ePage.CHARACTER_SELECT_SCREEN);
        }
        else if (Main.GameManager.m_State == cGameManager.eState.JETSKI_SELECT)
        {
          Main.UIManager.ShowPage(cPage.ePage.JETSKI_SELECT_SCREEN);
        }
        else
        {
          Main.TitleScreen.Refresh();
          Main.BossBarScreen.Refresh();
          Main.UIManager.ShowPage(cPage.ePage.TITLE_SCREEN);
          Main.UIManager.ShowPage(cPage.ePage.BOSS_BAR_SCREEN);
        }
        VALVATOR.addEvent("screen-exit", "screen-iap");

        break;
      }
      case eButton.SHOP_SCREEN_ENTER :
      {
        // The entry event is logged with the last page before any page is hidden. Every screen the
        // shop can be opened over is hidden, and the state is left unchanged for
        // SHOP_SCREEN_LEAVE.
        VALVATOR.addEvent("screen-enter", "screen-iap", null, Main.ScreenEventHelper.LastPage.ToString(), null, null, "SHOP_SCREEN_ENTER");

        Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.BOSS_BAR_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.CHESTS_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.CHARACTER_SELECT_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.JETSKI_SELECT_SCREEN);
        Main.UIManager.ShowPage(cPage.ePage.SHOP_SCREEN);
        break;
      }
      case eButton.BUILD_BUY_HOUSE :
      {
        Main.IslandManager.TryPurchaseHouseUpgrade();
        break;
      }
      case eButton.BUILD_BUY_PROPS :
      {
        Main.IslandManager.TryPurchasePropsUpgrade();
        break;
      }
      case eButton.BUILD_HOUSE_WITH_VIDEO:
      {
        // Each rewarded-video button names its reward through the VideoRewardItem it passes.
        // BUILD_PROPS_WITH_VIDEO, UPGRADE_CHEST and CHANGE_RACE_TYPE follow the same pattern.
        Main.AdvertsManager.ShowRewardedVideo(cAdvertsManager.VideoRewardItem.VIDEO_BUILD_HOUSE);
        break;
      }
      case eButton.BUILD_PROPS_WITH_VIDEO:
      {
        Main.AdvertsManager.ShowRewardedVideo(cAdvertsManager.VideoRewardItem.VIDEO_BUILD_PROPS);
        break;
      }

      //Character select screen
      case eButton.CHARACTER_SELECT_LEFT :
      {
        Main.CharacterSelectScreen.MoveLeft();
        break;
      }
      case eButton.CHARACTER_SELECT_RIGHT :
      {
        Main.CharacterSelectScreen.MoveRight();
        break;
      }
      case eButton.CHARACTER_SELECT :
      {
        Main.CharacterSelectScreen.OnCharacterSelected();
        break;
      }

      //Debug screen stuff
      case eButton.TITLE_DEBUG_MENU :
      {
        Main.UIManager.ShowPage(cPage.ePage.DEBUG_SCREEN);
        break;
      }

      case eButton.BUY_ISLAND :
      {
        Main.IslandManager.TryPurchaseIsland();
        break;
      }

      ///***********************************************************
      /// SettingsScreen
      ///***********************************************************
      case eButton.SETTINGS_FACEBOOK :
      {        
        Main.SettingsScreen.ToggleFacebook();
        break;
      }

      case eButton.SETTINGS_REMINDERS:
      {
        Main.SettingsScreen.ToggleReminders();
        break;
      }

      case eButton.SETTINGS_QUALITY :
      {        
        Main.SettingsScreen.ToggleQuality();
        break;
      }

      case eButton.SETTINGS_ADS :
      {        
        Main.SettingsScreen.ToggleAds();
        break;
      }    

      case eButton.SETTINGS_NOTIFICATIONS :
      {        
        Main.SettingsScreen.ToggleNotifications();
        break;
      }  

      case eButton.SETTINGS_COUNTRY_SETTINGS :
      {
        Main.UIManager.ShowPage(cPage.ePage.COUNTRY_SETTINGS_SCREEN);
        break;
      }    
      case eButton.COUNTRY_SETTINGS_LEAVE :
      case eButton.SELECT_COUNTRY:
      {
        // Both buttons run the cCountrySelectAction on this object or a child, passing that
        // component to its own m_Action. Without such a component GetComponentInChildren returns
        // null and the call throws.
        cCountrySelectAction action = GetComponentInChildren<cCountrySelectAction>();
        action.m_Action.Invoke(action);
        break;
      }

      case eButton.SETTINGS_PRIVACY :
      {
        Main.UIManager.ShowPage(cPage.ePage.PRIVACY_SETTINGS_SCREEN);
        break;
      }   

      case eButton.SETTINGS_CONTACT :
      {
        Main.SettingsScreen.ShowContact();
        break;
      }

      //Name Entry screen
      case eButton.SETTINGS_CHANGE_NAME :
      {
        // Clears the LastButton value recorded at the top before the name entry popup opens.
        // SETTINGS_ENTER_COUPON_CODE does the same for the coupon popup.
        Main.ScreenEventHelper.LastButton = "";
        Main.UIManager.ShowPage(cPage.ePage.NAME_ENTRY_POPUP_SCREEN);
        break;
      }

      case eButton.NAME_ENTRY_CLOSE :
      {
        Main.NameEntryScreen.OnCloseButtonPressed();
        break;
      }

      case eButton.NAME_ENTRY_CONFIRM :
      {
        Main.NameEntryScreen.OnConfirmButtonPressed();
        break;
      }

      case eButton.NAME_ENTRY_TEXT :
      {
        Main.NameEntryScreen.OnTextPressed();
        break;
      }

      //Shop screen
      case eButton.SHOP_SILVER :
      {        
        // Chest purchases pass the chest type. Cost and failure handling are left to ShopScreen.
        Main.ShopScreen.TryToBuyChest(Enums.eChestType.SILVER);
        break;
      }

      case eButton.SHOP_GOLD :
      {        
        Main.ShopScreen.TryToBuyChest(Enums.eChestType.GOLD);
        break;
      }

      case eButton.SHOP_PLATINUM :
      {        
        Main.ShopScreen.TryToBuyChest(Enums.eChestType.PLATINUM);
        break;
      }

      case eButton.SHOP_BUNDLE :
      {
        Main.ShopScreen.TryToBuyBundle();
        break;
      }

      case eButton.SHOP_JETSKI_1:
      {
        // Indexes are zero-based: SHOP_JETSKI_1 maps to 0 and SHOP_JETSKI_2 to 1.
        Main.ShopScreen.TryToBuyJetski(0);
        break;
      }

      case eButton.SHOP_JETSKI_2:
      {
        Main.ShopScreen.TryToBuyJetski(1);
        break;
      }

      case eButton.SHOP_GEMS1:
      {
        // Gem packs are zero-based as well: SHOP_GEMS1 passes 0, through SHOP_GEMS6, which passes
        // 5.
        Main.ShopScreen.TryToBuyGemPack(0);
        break;
      }

      case eButton.SHOP_GEMS2:
      {
        Main.ShopScreen.TryToBuyGemPack(1);
        break;
      }

      case eButton.SHOP_GEMS3:
      {
        Main.ShopScreen.TryToBuyGemPack(2);
        break;
      }

      case eButton.SHOP_GEMS4:
      {
        Main.ShopScreen.TryToBuyGemPack(3);
        break;
      }

      case eButton.SHOP_GEMS5:
      {
        Main.ShopScreen.TryToBuyGemPack(4);
        break;
      }

      case eButton.SHOP_GEMS6:
      {
        Main.ShopScreen.TryToBuyGemPack(5);
        break;
      }



      //Not enough gems postcard screen
      case eButton.NOT_ENOUGH_GEMS_CLOSE :
      {        
        Main.NotEnoughGemsPopup.Close();
        break;
      }      

      //Upgrade Race Chest
      case eButton.UPGRADE_CHEST:
      {
        Main.AdvertsManager.ShowRewardedVideo(cAdvertsManager.VideoRewardItem.CHEST_UPGRADE);
        break;
      }

      //Chest Reward screen
      case eButton.CHEST_REWARD_CLOSE :
      {
        // Returns to the results page by page swap, with no state change.
        Main.UIManager.HidePage(cPage.ePage.CHEST_REWARD_SCREEN);
        Main.UIManager.ShowPage(cPage.ePage.RESULTS_SCREEN);

        break;
      }

      //Race Results screen
      case eButton.RESULTS_CLOSE :
      {
        Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
        Main.UIManager.ForceHidePage(cPage.ePage.LEADER_BOARD_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        break;
      }
      case eButton.RESULTS_CHESTS_ENTER :
      {
        Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
        Main.UIManager.ForceHidePage(cPage.ePage.LEADER_BOARD_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.CHESTS_SCREEN);        
        break;
      }
      case eButton.RESULTS_BUILD_ENTER :
      {
        Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
        Main.UIManager.ForceHidePage(cPage.ePage.LEADER_BOARD_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.BUILD_SCREEN);
        break;
      }
      case eButton.RESULTS_CONTINUE :
      {
        Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
        Main.UIManager.ForceHidePage(cPage.ePage.LEADER_BOARD_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);

        break;
      }

      case eButton.RACEENTRY_CANCEL :
      {
        // The entry page is hidden before the race is quit. BOSSRACEENTRY_CANCEL does the same for
        // the boss entry page.
        Main.UIManager.HidePage(cPage.ePage.RACEENTRY_SCREEN);
        Main.RaceManager.RaceQuit();
        break;
      }

      case eButton.BOSSRACEENTRY_CANCEL :
        {
          Main.UIManager.HidePage(cPage.ePage.BOSSRACEENTRY_SCREEN);
          Main.RaceManager.RaceQuit();
          break;
        }

      case eButton.CUSTOMISATION_ENTER :
      {
        Main.UIManager.HidePage(cPage.ePage.JETSKI_SELECT_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.JETSKI_CUSTOMISATION);
        break;
      }

      case eButton.CUSTOMISATION_LEAVE :
      {        
        // The customisation scene is disabled before returning to the title state.
        // CUSTOMISATION_TO_JETSKI below leaves it enabled because it stays within jetski screens.
        Main.IslandManager.SetCustomisationSceneEnabled(false);
        Main.UIManager.HidePage(cPage.ePage.JETSKI_CUSTOMIZATION_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        break;
      }

      case eButton.CUSTOMISATION_TO_JETSKI :
      {        
        Main.UIManager.HidePage(cPage.ePage.JETSKI_CUSTOMIZATION_SCREEN);
        Main.GameManager.StartState(cGameManager.eState.JETSKI_SELECT);
        break;
      }      

      case eButton.SETTINGS_EULA :
      {
        Main.SettingsScreen.ShowEULA();
        break;
      }      

      case eButton.SETTINGS_POLICY :
      {
        Main.SettingsScreen.ShowPrivacyPolicy();
        break;
      }      

      case eButton.SETTINGS_EPRIVACY :
      {
        Main.UIManager.ShowPage(cPage.ePage.E_PRIVACY_SCREEN);
        break;
      } 

      case eButton.SETTINGS_PRIVO :
      {
        Main.UIManager.ShowPage(cPage.ePage.PRIVO_SCREEN);
        break;
      }

      case eButton.SETTINGS_PRIVACY_CLOSE :
      {
        Main.UIManager.HidePage(cPage.ePage.PRIVACY_SETTINGS_SCREEN);
        break;
      }   

      case eButton.SETTINGS_EPRIVACY_CLOSE :
      {
        Main.UIManager.HidePage(cPage.ePage.E_PRIVACY_SCREEN);
        break;
      }

      case eButton.SETTINGS_PRIVO_CLOSE :
      {
        Main.UIManager.HidePage(cPage.ePage.PRIVO_SCREEN);
        break;
      }

      case eButton.SETTINGS_GDPR_CONSENT:
      {
        // The analytics event is sent before the consent page is shown.
        VALVATOR.addAndSendEvent("preferences-question", "data-protection", "manual", "settings");
        Main.UIManager.ShowPage(cPage.ePage.G_D_P_R_SETTINGS_SCREEN);
        break;
      }   

      case eButton.SETTINGS_GDPR_CONSENT_CLOSE:
      {
        Main.UIManager.HidePage(cPage.ePage.G_D_P_R_SETTINGS_SCREEN);
        break;
      } 

      case eButton.GDPR_CONSENT_PROVIDER:
      {
        // Works like the country buttons: a cIBAProviderConsentAction must be on this object or a
        // child, and its m_Action receives the component itself.
        cIBAProviderConsentAction action = GetComponentInChildren<cIBAProviderConsentAction>();
        action.m_Action.Invoke(action);
        break;
      }

      case eButton.NOT_ENOUGH_COINS_CLOSE :
      {        
        Main.NotEnoughCoinsPopup.Close();
        break;
      }

      case eButton.NOT_ENOUGH_COINS_PURCHASE :
      {        
        Main.NotEnoughCoinsPopup.Purchase();
        break;
      } 

      case eButton.NOT_ENOUGH_GEMS_PURCHASE :
      {        
        Main.NotEnoughGemsPopup.Purchase();
        break;
      }    

      case eButton.PAUSE_OPEN :
      {
        Main.RaceManager.PauseGame();
        break;
      }

      case eButton.PAUSE_CLOSE :
      {        
        Main.RaceManager.ResumeGame();
        break;
      }

      case eButton.PAUSE_GIVE_UP :
      {
        // This path does not go through ResumeGame, so the in-game sound pause and the global
        // AudioListener pause are both lifted here before the race is quit.
        Main.AudioManager.PauseIngameSounds(false);
        AudioListener.pause = false;

        Main.UIManager.HidePage(cPage.ePage.PAUSE_SCREEN);
        Main.RaceManager.RaceQuit(); //Move to RACE_COMPLETE state so we can clean up behaviour tree etc.
        break;
      }

      //Age gate
      case eButton.AGEGATE_SELECT:
      {
        Main.AgeGateScreen.SelectButton();
        break;
      }

      //Gender Select
      case eButton.GENDER_SELECT_MALE :
      {
        Main.AgeGateScreen.GenderButton(cAgeGateScreen.eGender.MALE);
        break;
      }
      case eButton.GENDER_SELECT_FEMALE :
      {
        Main.AgeGateScreen.GenderButton(cAgeGateScreen.eGender.FEMALE);
        break;
      }
      case eButton.GENDER_SELECT_NONE :
      {
        Main.AgeGateScreen.GenderButton(cAgeGateScreen.eGender.NONE);
        break;
      }

      case eButton.GDPR_CONSENT_YES :
      {
        // Consent answers, like the age and gender choices above, are handed to the age gate
        // screen, which owns that flow.
        Main.AgeGateScreen.IBAConsentButton(cAgeGateScreen.eIBAConsent.YES);
        break;
      }
      case eButton.GDPR_CONSENT_NO :
      {
        Main.AgeGateScreen.IBAConsentButton(cAgeGateScreen.eIBAConsent.NO);
        break;
      }

      //Character select screen
      case eButton.CHARACTER_SELECT_UNLOCK :
      {
        Main.CharacterSelectScreen.OnCharacterUnlock();
        break;
      }

      case eButton.CHARACTER_SELECT_PURCHASE:
      {
        Main.CharacterSelectScreen.OnCharacterPurchase();
        break;
      }

      //Jetski FTUE popup screen
      case eButton.JETSKI_FTUE_POPUP_ACCEPT :
      {
        // Turns off the customisation scene and hides both the popup and the jetski select page
        // before transitioning into the race.
        Main.IslandManager.SetCustomisationSceneEnabled(false);
        Main.UIManager.HidePage(cPage.ePage.JETSKI_FTUE_POPUP_SCREEN);
        Main.UIManager.HidePage(cPage.ePage.JETSKI_SELECT_SCREEN);

        Main.GameManager.TransitionToState(cGameManager.eState.PREPARING_RACE, true);

        break;
      }

      
      case eButton.RESULTS_RETRY :
      {
        // Unlike GAME_RESULTS_PLAY, this skips the race-type gate and hides no results pages
        // itself. It always uses TransitionToState, passing false where the other race starts pass
        // true.
        Main.GameManager.TransitionToState(cGameManager.eState.PREPARING_RACE, false);
        break;
      }

      //Time between Data error screen
      case eButton.CLOUD_SAVE_CONTINUE :
      {
        // The backend data is adopted and written both locally and to the cloud before
        // WipeSaveData runs and the scene named Main is reloaded. This order lets the reloaded
        // game pick up the saved choice.
        Main.CloudSaveDataManager.UseBackEndSaveData();        
        Main.SaveDataPlayer.LocalAndCloudSave();

        Main.WipeSaveData();

        SceneManager.LoadScene("Main");
        break;
      }

      //Data Corrupt screen
      case eButton.CLOUD_SAVE_START_NEW :
      {       
        // START_NEW asks for confirmation on a second page, and CLOUD_SAVE_NEW_GAME_NO swaps back
        // to this one.
        Main.UIManager.HidePage(cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN);
        Main.UIManager.ShowPage(cPage.ePage.START_NEW_GAME_SCREEN);

        break;
      }

      //Start New Game screen
      case eButton.CLOUD_SAVE_NEW_GAME_YES :
      {       
        // Adopts the local data and saves it. The intro is played only if the game is still in its
        // INTRO_SCENE state.
        Main.CloudSaveDataManager.UseLocalSaveData();        
        Main.SaveDataPlayer.LocalAndCloudSave();

        Main.UIManager.HidePage(cPage.ePage.START_NEW_GAME_SCREEN);

        if (Main.GameManager.m_State == cGameManager.eState.INTRO_SCENE)
        {
          Main.IntroScene.Play();
        }
        break;
      }
      case eButton.CLOUD_SAVE_NEW_GAME_NO :
      {       
        Main.UIManager.HidePage(cPage.ePage.START_NEW_GAME_SCREEN);
        Main.UIManager.ShowPage(cPage.ePage.CREATE_CLOUD_SAVE_DATA_SCREEN);

        break;
      }

      case eButton.JETSKI_SELECT_OPEN :
      {
        // Same page handling as CHESTS_SCREEN_ENTER, but unlike TITLE_TO_JETSKI_UPGRADES_ENTER the
        // customisation scene is not enabled.
        if (Main.UIManager.IsPageActive(cPage.ePage.TITLE_SCREEN))
        {
          Main.UIManager.HidePage(cPage.ePage.TITLE_SCREEN);
          Main.UIManager.HidePage(cPage.ePage.BOSS_BAR_SCREEN);
        }
        else
        {
          Main.UIManager.HidePage(cPage.ePage.TITLE_FTUE_SCREEN);
        }

        Main.GameManager.StartState(cGameManager.eState.JETSKI_SELECT);
        break;
      }

      case eButton.JETSKI_SELECT_CLOSE :
      {
        // Both exits from jetski select run the screen's own close handling first and then differ
        // only in the state they start.
        Main.JetskiSelectScreen.CloseButtonPressed();

        Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        break;
      }

      case eButton.JETSKI_SELECT_TO_CHEST_SCREEN:
      {
        Main.JetskiSelectScreen.CloseButtonPressed();

        Main.GameManager.StartState(cGameManager.eState.CHESTS_SCREEN);
        break;
      }

      case eButton.JETSKI_SELECT_SELECT :
      {
        Main.JetskiSelectScreen.SelectButtonPressed();
        break;
      }

      case eButton.JETSKI_SELECT_UPGRADE :
      {
        Main.JetskiSelectScreen.UpgradeButtonPressed();
        break;
      }

      case eButton.JETSKI_SELECT_LEFT :
      {
        Main.JetskiSelectScreen.LeftButtonPressed();
        break;
      }

      case eButton.JETSKI_SELECT_RIGHT :
      {
        Main.JetskiSelectScreen.RightButtonPressed();
        break;
      }

      case eButton.JETSKI_SELECT_BUY:
      {
        Main.JetskiSelectScreen.BuyButtonPressed();
        break;
      }

      case eButton.QUIT_YES:
      {
        // Uses the Android JNI bridge to fetch the current activity and call moveTaskToBack(true).
        // That sends the app to the background rather than terminating it, and the quit page is
        // then hidden.
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call<bool>("moveTaskToBack", true);
        Main.UIManager.HidePage(cPage.ePage.QUIT_SCREEN);
        break;
      }
      
      case eButton.QUIT_NO:
      {
        // Declining also lifts the global AudioListener pause.
        Main.UIManager.HidePage(cPage.ePage.QUIT_SCREEN);
        AudioListener.pause = false;
        break;
      }

      case eButton.E_PRIVACY:
      case eButton.PRIVO:
      {
        // Both buttons open the same privacy policy as SETTINGS_POLICY.
        Main.SettingsScreen.ShowPrivacyPolicy();
        break;
      }

      case eButton.INTERNET_CONNECTION_CLOSE:
      {
        Main.UIManager.HidePage(cPage.ePage.INTERNET_CONNECTION_SCREEN);
        break;
      }

      case eButton.SKIP_FTUE_AND_INTRO :
      {
        //Clear FTUE
        for (int ftue = 0; ftue < 13; ++ftue)
        {
          Main.SaveDataPlayer.SetFTUETypeComplete( (Enums.eFTUETypes)ftue, true);
        }    

        Main.SaveDataPlayer.SetShownIntroScene();
        // m_State is assigned directly rather than through StartState, so whatever StartState
        // would run on entering TITLE_SCREEN does not happen here. The intro scene is then
        // destroyed, and the button's TextMeshProUGUI child, which must exist, is relabelled.
        Main.GameManager.m_State = cGameManager.eState.TITLE_SCREEN;
        
        Main.IntroScene.Destroy();

        GetComponentInChildren<TextMeshProUGUI>().SetText("SKIPPED");

        break;
      } 

      case eButton.VIDEO_GALLERY_SHOW :
      {
        // Offline, this falls back to the internet-connection page like NEWS_SHOW. Online, the
        // last page name is passed along to the gallery.
        if (VALVATOR.isOnline())
        {
          // show video gallery
          string lastScreen = Main.ScreenEventHelper.LastPage.ToString();
          VALVATOR.openVideoGallery(lastScreen);
        }
        else
        {
          Main.UIManager.ShowPage(cPage.ePage.INTERNET_CONNECTION_SCREEN);
        }
        break;
      }

      case eButton.UPDATE_BANNER_CLOSE:
      {
        Main.AdvertsManager.Banners.UpdateBanners.Close();
        break;
      }

      case eButton.UPDATE_BANNER_ACTION:
      {
        Main.AdvertsManager.Banners.UpdateBanners.PerformAction();
        break;
      }

      case eButton.DAILY_PLAY_OK:
      {
        // The reward is consumed before the bonus page is hidden.
        Main.DailyPlayManager.RewardConsumed();
        Main.UIManager.HidePage(cPage.ePage.DAILY_BONUS_SCREEN);
        break;
      }

      case eButton.RESTORE_PURCHASES:
      {
        Main.IAPHelper.StartRestoringPurchases();
        break;
      }

      case eButton.BOSS_BAR:
      {
        // When the selected title island is BEN, the press does nothing beyond the shared steps.
        // Otherwise the boss bar popup is toggled: shown if inactive, hidden if active.
        if (Main.SaveDataPlayer.TitleIslandSelected != Enums.eIsland.BEN)
        {
          if (!Main.UIManager.IsPageActive(cPage.ePage.BOSS_BAR_POP_UP_SCREEN))
          {
            Main.UIManager.ShowPage(cPage.ePage.BOSS_BAR_POP_UP_SCREEN);
          }
          else
          {
            Main.UIManager.HidePage(cPage.ePage.BOSS_BAR_POP_UP_SCREEN);
          }
        }

        break;
      }

      case eButton.GEMS_PURCHASE_CLOSE:
      {
        // If the shop page is still active underneath, closing returns to it. Otherwise the title
        // state is restarted.
        Main.UIManager.HidePage(cPage.ePage.GEMS_PURCHASE_SCREEN);
        if (!Main.UIManager.IsPageActive(cPage.ePage.SHOP_SCREEN))
        {
          Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        }
        break;
      }

      case eButton.SETTINGS_ENTER_COUPON_CODE:
      {
        Main.ScreenEventHelper.LastButton = "";
        Main.UIManager.ShowPage(cPage.ePage.COUPON_ENTRY_POPUP_SCREEN);
        break;
      }

      case eButton.COUPON_ENTRY_CLOSE:
      {
        Main.CouponEntryScreen.OnCloseButtonPressed();
        break;
      }

      case eButton.COUPON_ENTRY_CONVERT:
      {
        Main.CouponEntryScreen.OnConvertButtonPressed();
        break;
      }

      case eButton.COUPON_ENTRY_TEXT:
      {
        Main.CouponEntryScreen.OnTextPressed();
        break;
      }


      case eButton.RACE_TYPE_SCREEN_X_BUTTON:
      {
        // Popup opened by RACE_TYPE_BUTTON. Changing the race type itself goes through the
        // rewarded video in CHANGE_RACE_TYPE.
        Main.UIManager.HidePage(cPage.ePage.RACE_TYPE_POP_UP_SCREEN);
        break;
      }


      case eButton.RACE_TYPE_BUTTON:
      {
        Main.UIManager.ShowPage(cPage.ePage.RACE_TYPE_POP_UP_SCREEN);
        break;
      }

      case eButton.CHANGE_RACE_TYPE:
      {
        Main.AdvertsManager.ShowRewardedVideo(cAdvertsManager.VideoRewardItem.CHANGE_RACE_TYPE);
        break;
      }

      case eButton.RACE_TYPE_ANNOUNCEMENT_CLOSE:
      {
        // Continues the race start that TITLE_SCREEN_PLAY or GAME_RESULTS_PLAY deferred for an
        // unviewed race type. In the TITLE_SCREEN state it follows the title path; in any other
        // state it follows the results path, including the m_bRandomRaceIsland choice between
        // StartState and TransitionToState.
        Main.UIManager.HidePage(cPage.ePage.RACE_TYPE_ANNOUNCEMENT_SCREEN);

        if (Main.GameManager.m_State == cGameManager.eState.TITLE_SCREEN)
        {
          if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SELECT_NEW_JETSKI))
          {
            Main.TitleScreen.ClearFTUE();
          }

          Main.GameManager.TransitionToState(cGameManager.eState.PREPARING_RACE, true);
        }
        else
        {
          Main.UIManager.HidePage(cPage.ePage.RESULTS_SCREEN);
          Main.UIManager.ForceHidePage(cPage.ePage.LEADER_BOARD_SCREEN);

          if (!Main.TweakablesManager.m_bRandomRaceIsland)
          {
            Main.GameManager.StartState(cGameManager.eState.PREPARING_RACE);
          }
          else
          {
            Main.GameManager.TransitionToState(cGameManager.eState.PREPARING_RACE, true);
          }         
        }
        break;
      }
      
      case eButton.WHATS_NEW_CLOSE:
      {
        Main.UIManager.HidePage(cPage.ePage.WHATS_NEW_SCREEN);
        break;
      }
    }
  }  
}
