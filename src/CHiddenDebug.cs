/*
 * Holds inspector-assigned references for a hidden debug screen. These include buttons named for
 * adding gems, coins, spanners, flags and spray cans, opening chests, unlocking islands, wiping
 * save data and opening sub-panels, plus one row per jetski. The class only stores these
 * references and declares no methods.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cHiddenDebug : MonoBehaviour {
    /// <summary>
    /// Serializable so Unity can show and store the row's fields in the inspector.
    /// </summary>
    [System.Serializable]
    public struct sJetskiEntry {
        public Enums.eJetski        type;
        public TextMeshProUGUI      nameText;
        public TextMeshProUGUI      levelText;
        public TextMeshProUGUI      cardsText;
        public Button               addCardButton;
        public Button               addLevelButton;
        public Button               equipButton;
    }

    /// <summary>
    /// The header labels this group in the inspector; every field after it is listed under that
    /// label, since no other header is declared.
    /// </summary>
    [Header("Currency Screen")]
    public GameObject                       m_CurrencyHolder;
    public Button                           m_GemsPlus10;
    public Button                           m_GemsPlus100;
    public Button                           m_GemsPlus1000;
    public Button                           m_GemsPlus10000;
    public Button                           m_CoinsPlus10;
    public Button                           m_CoinsPlus100;
    public Button                           m_CoinsPlus1000;
    public Button                           m_CoinsPlus10000;
    public Button                           m_SpannersPlus10;
    public Button                           m_SpannersPlus100;
    public Button                           m_SpannersPlus1000;
    public Button                           m_SpannersPlus10000;
    public Button                           m_CurrencyBackButton;
    
    public Button                           m_FlagsPlus1;
    public Button                           m_FlagsPlus10;
    public Button                           m_SprayCanPlus1;
    public Button                           m_SprayCanPlus10;
    public Button                           m_SprayCanPlus100;

    public Button                           m_WoodenChest;
    public Button                           m_BronzeChest;
    public Button                           m_SilverChest;
    public Button                           m_GoldChest;
    public Button                           m_PlatinumChest;
    
    public Button                           m_UnlockAllIslands;

    public Button                           m_FTUE;
    public Text                             m_FTUEText;

    public GameObject                       m_JetskiHolder;
    public GameObject                       m_BaseJetskiEntry;
    /// <summary>
    /// Private and not marked for serialization, so the inspector never fills it and it stays null
    /// unless assigned at runtime.
    /// </summary>
    private sJetskiEntry[]                  m_JetskiList;
    
    public Button                           m_WipeSaveDataButton;
    /// <summary>
    /// Confirm and cancel buttons that sit alongside the wipe button above, with a holder object
    /// named for reloading.
    /// </summary>
    public Button                           m_WipeSaveDataConfirm;
    public Button                           m_WipeSaveDataCancel;
    public GameObject                       m_ReloadingHolder;

    public Button                           m_DisableAI;

    public Button                           m_O7SendLogsButton;

    public Button                           m_O7AdsMenuButton;

    public Button                           m_O7ConsumeDebugButton;

    /// <summary>
    /// Each panel object is declared together with the button named after it, as with the
    /// localisation panel below.
    /// </summary>
    public GameObject                       m_DebugActionsPanel;
    public Button                           m_DebugActionsButton;

    public GameObject                       m_DebugLocalisationPanel;
    public Button                           m_DebugLocalisationButton;

    public Button                           m_JetskiButton;
    public Button                           m_JetskiScreenBackButton;
    public Button                           m_DailyPlayReadyButton;
}
