/*
 * Fills a TextMeshPro label with the player or race value chosen by m_TextType, reading it from
 * Main's save data and managers. Awake finds the label and, when flagged, registers with the UI
 * manager. Start draws the value once and keeps per-frame refresh only if m_bUpdateEnabled is
 * true. RefreshText and the setters let other code redraw or overwrite the label directly.
 */
using UnityEngine;
using TMPro;

public class cTextUpdater : MonoBehaviour
{
    /// <summary>
    /// Values are implicit integers that follow NOT_SET = 0. Unity stores enum fields by number, so
    /// inserting a member shifts every value after it in saved components.
    /// </summary>
    public enum eText
    {
        NOT_SET = 0,

        SETTINGS_MUSIC,
        SETTINGS_REPLAYKIT,
        SETTINGS_SFX,

        RACE_COINS,
        RACE_SCORE,
        OBJECTIVES_COUNTER,

        OVERALL_SPANNERS,
        OVERALL_GEMS,
        OVERALL_COINS,
        CURRENT_ISLAND,
        OVERALL_SCORE,
        OVERALL_FLAGS,
        SCORE_MULTIPLIER,
        OVERALL_SPRAY_CANS,
        PLAYER_NAME,
        COUNTRY_NAME,

        COUNT
    }

    public eText m_TextType = eText.NOT_SET;

    private TextMeshProUGUI m_Text;
    
    public bool m_bAccesFromManager; 
    public bool m_bRefreshOnPageTransition = false;
    public bool m_bUpdateEnabled = true;

    /// <summary>
    /// Used only by RACE_COINS. Starting at -1 makes the first call write any count other than -1.
    /// </summary>
    private int m_nOldValue = -1;

    void Awake() 
    {
        m_Text = GetComponent<TextMeshProUGUI>();
        // Returns before registering. Update then matches no case for NOT_SET and leaves the text
        // alone.
        if (m_TextType == eText.NOT_SET) 
        {
            Debug.LogError("Text type not set!" + gameObject.name, gameObject);
            return;
        }

        if(m_bAccesFromManager)
        {
            Main.UIManager.RegisterText(m_TextType, this);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Disabling the component stops Unity from calling Update each frame, but the direct call
        // still draws the value once.
        enabled = m_bUpdateEnabled;
        Update ();
    }

    // Update is called once per frame
    public void Update()
    {
        // Also waits until save data exists, since most cases read it.
        if (m_Text == null || Main.SaveDataPlayer == null)
        {
            return;
        }

        // Types without a case here, such as RACE_SCORE, leave the text unchanged.
        switch (m_TextType)
        {
            case eText.SETTINGS_MUSIC:
                {
                    var bAudioEnabled = (!Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_AUDIO));
                    break;
                }
            case eText.SETTINGS_SFX:
                {
                    var bAudioEnabled = (!Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISBLED_SFX));
                    break;
                }
            case eText.SETTINGS_REPLAYKIT:
                {
                    if(Main.FatApp.IsReplayKitAvailable() == false)
                    {
                        return;
                    }

                    var bAudioEnabled = Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_ENABLED_REPLAYKIT);
                    break;
                }
            case eText.RACE_COINS:
                {
                    // Race coins minus the coin amount held by the pickup manager. The text is
                    // rewritten only when this difference changes.
                    int coins = Main.RaceManager.Coins - Main.PickupManager.GetPickupAmount(cPickupManager.ePickupType.COINS);
                    if (m_nOldValue != coins)
                    {
                        m_nOldValue = coins;
                        cGlobalData.SetFormattedNumber(m_Text, (coins));
                    }
                    break;
                }
            case eText.OBJECTIVES_COUNTER:
                {
                    break;
                }
            case eText.OVERALL_FLAGS:
                {
                    // These totals are rewritten on every call, without a change check.
                    cGlobalData.SetFormattedNumber(m_Text, (Main.SaveDataPlayer.Flags));
                    break;
                }
            case eText.OVERALL_GEMS:
                {
                    cGlobalData.SetFormattedNumber(m_Text, (Main.SaveDataPlayer.Gems));
                    break;
                }
            case eText.OVERALL_COINS:
                {
                    cGlobalData.SetFormattedNumber(m_Text, (Main.SaveDataPlayer.Coins));
                    break;
                }
            case eText.CURRENT_ISLAND:
                {
                    m_Text.SetText(Main.SaveDataPlayer.TitleIslandSelected.ToString());
                    break;
                }
            case eText.OVERALL_SPRAY_CANS:
                {
                    cGlobalData.SetFormattedNumber(m_Text, (Main.SaveDataPlayer.SprayCans));
                    break;
                }
            case eText.PLAYER_NAME:
                {
                    m_Text.SetText(Main.PlayerSettings.PlayerName);
                    break;
                }
            case eText.COUNTRY_NAME:
                {
                    m_Text.SetText(Main.PlayerSettings.CountryName);
                    break;
                }
        }
    }

    /// <summary>
    /// Writes directly. With per-frame updates on, the next Update may overwrite this text for
    /// types that have a case.
    /// </summary>
    public void SetText(string text)
    {
        m_Text.SetText(text);
    }

    /// <summary>
    /// A direct call, so it redraws even when Start has disabled per-frame updates.
    /// </summary>
    public void RefreshText()
    {
        Update();
    }
    
    public void SetFormattedNumber(int value)
    {
       cGlobalData.SetFormattedNumber(m_Text, (value));
    }
}
