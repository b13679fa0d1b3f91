/*
 * Lets the player cycle through the jetskis and, for each one, pick one of four slots in each of
 * three customisation rows (main colour, saddle colour, wake trail), paying spray cans to unlock
 * the next slot. Awake wires every holder's buttons to closures that carry that holder's type and
 * level. OnEnable and the arrow buttons cache the selected jetski's levels with RefreshData, then
 * redraw the rows with RefreshElement. RefreshData must run first, because RefreshElement reads
 * only the three cached arrays. Choices and unlocks are written straight into the player's save
 * data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cJetskiCustomisationScreen : MonoBehaviour, IAwake
{
    [Header("These value can be assigned automatically -> \"Reset\" component")]

    public Button m_LeftJetskiButton;
    public Button m_RightJetskiButton;
    public HorizontalLayoutGroup m_MainColorLayoutGroup;
    public HorizontalLayoutGroup m_SaddleColorLayoutGroup;
    public HorizontalLayoutGroup m_WakeTrailLayoutGroup;
    /// <summary>
    /// RefreshElement reads these arrays by slot index 0 to 3, so each needs at least four entries,
    /// with entry i showing slot i. The m_Type and m_Level on each entry only decide what that
    /// entry's buttons report when clicked.
    /// </summary>
    public cSetupHolder[] m_MainColorHolder;
    public cSetupHolder[] m_SaddleColorHolder;
    public cSetupHolder[] m_WakeTrailHolder;

    /// <summary>
    /// The jetski being shown. Every arrow press also writes it to save data as the equipped
    /// jetski.
    /// </summary>
    private Enums.eJetski m_JetskiSelected;

    private cJetskiData.cJetskiSetup m_CurrentJetskiData;

    public cCustomisationScreen3D m_CustomisationScreen3D;
    //eCustomisationType.X
    private int[] m_CustomisationLevel = new int[3];
    private int[] m_CustomisationMaxLevel = new int[3];

    /// <summary>
    /// The equipped slot per type, stored as int so RefreshElement can compare it with a slot
    /// index.
    /// </summary>
    private int[] m_CustomisationEquipped = new int[3];

    /// <summary>
    /// Set after the first Update and never cleared, so the layout groups stay off when the screen
    /// is enabled again.
    /// </summary>
    private bool m_LayoutDone;

    [System.Serializable]
    public class cSetupHolder
    {
        public Enums.eCustomisationType m_Type = Enums.eCustomisationType.MAIN_COLOR;
        public Enums.eCutomisationLevel m_Level = Enums.eCutomisationLevel.LEVEL_1;
        public Image m_ColorImage;
        public Button m_SelectButton;
        public Button m_UnlockButton;
        public GameObject m_IconLock;
        public GameObject m_IconEquipped;
        public TextMeshProUGUI m_UnlockPriceText;
    }

    public void OnAwake()
    {
        // Registers this instance in Main's static slot so other code can reach the screen.
        Main.JetskiCustomisationScreen = this;

        Main.ClassInitialised(this);
    }

    void Awake()
    {
        // Listeners are added once in Awake, not in OnEnable, so enabling the screen again does
        // not stack duplicate handlers.
        m_LeftJetskiButton.onClick.AddListener(LeftButtonPressed);
        m_RightJetskiButton.onClick.AddListener(RightButtonPressed);

        //Setup Buttons
        for (int i = 0; i < m_MainColorHolder.Length; i++)
        {
            // Locals declared inside the loop body give each closure its own copy, so every button
            // reports its own holder's type and level rather than the last one looped over.
            Enums.eCustomisationType type = m_MainColorHolder[i].m_Type;
            Enums.eCutomisationLevel level = m_MainColorHolder[i].m_Level;

            m_MainColorHolder[i].m_SelectButton.onClick.AddListener(() => { SelectButtonPressed(type, level);  });

            // The unlock button is optional on a holder, while the select button must be assigned.
            if (m_MainColorHolder[i].m_UnlockButton != null)
                m_MainColorHolder[i].m_UnlockButton.onClick.AddListener(() => { UnlockButtonPressed(type, level);});
        }

        for (int i = 0; i < m_SaddleColorHolder.Length; i++)
        {
            Enums.eCustomisationType type    = m_SaddleColorHolder[i].m_Type;
            Enums.eCutomisationLevel level   = m_SaddleColorHolder[i].m_Level;

            m_SaddleColorHolder[i].m_SelectButton.onClick.AddListener(() => { SelectButtonPressed(type, level);});

            if (m_SaddleColorHolder[i].m_UnlockButton != null)
                m_SaddleColorHolder[i].m_UnlockButton.onClick.AddListener(() => { UnlockButtonPressed(type, level);});
        }

        for (int i = 0; i < m_WakeTrailHolder.Length; i++)
        {
            Enums.eCustomisationType type   = m_WakeTrailHolder[i].m_Type;
            Enums.eCutomisationLevel level  = m_WakeTrailHolder[i].m_Level;

            m_WakeTrailHolder[i].m_SelectButton.onClick.AddListener(() => { SelectButtonPressed(type, level);});

            if (m_WakeTrailHolder[i].m_UnlockButton != null)
                m_WakeTrailHolder[i].m_UnlockButton.onClick.AddListener(() => { UnlockButtonPressed(type, level);});
        }
    }

    void OnEnable()
    {
        // Starts from the equipped jetski so the screen opens on the player's current choice.
        m_JetskiSelected = Main.SaveDataPlayer.JetskiEquipped;

        // Order matters: the cache is filled before the rows and model read from it.
        RefreshData();
        RefreshAllElements();
        
        RefreshJetskiModel();
    }

    /// <summary>
    /// Acts on the first frame only: lets the layout groups position the holders once, then turns
    /// them off so later toggling of icons does not re-lay the rows.
    /// </summary>
    void Update()
    {
        if (m_LayoutDone)
            return;

        m_MainColorLayoutGroup.enabled = false;
        m_SaddleColorLayoutGroup.enabled = false;
        m_WakeTrailLayoutGroup.enabled = false;

        m_LayoutDone = true;
    }

    void LeftButtonPressed()
    {
        // Wraps from JETSKI_1 round to JETSKI_27. Otherwise the decrement steps the underlying
        // integer, so the values between them are walked in numeric order.
        if (m_JetskiSelected == Enums.eJetski.JETSKI_1)
        {
            m_JetskiSelected = Enums.eJetski.JETSKI_27;
        }
        else
        {
            m_JetskiSelected--;
        }

        // Browsing also equips the jetski in save data, though no SaveGame call is made here.
        Main.SaveDataPlayer.JetskiEquipped = m_JetskiSelected;

        RefreshData();
        RefreshAllElements();
        RefreshJetskiModel();
    }

    void RightButtonPressed()
    {
        // Mirror of LeftButtonPressed, wrapping from JETSKI_27 back to JETSKI_1.
        if (m_JetskiSelected == Enums.eJetski.JETSKI_27)
        {
            m_JetskiSelected = Enums.eJetski.JETSKI_1;
        }
        else
        {
            m_JetskiSelected++;
        }

        Main.SaveDataPlayer.JetskiEquipped = m_JetskiSelected;

        RefreshData();
        RefreshAllElements();
        RefreshJetskiModel();
    }

    private void RefreshData()
    {
        m_CurrentJetskiData = Main.MetagameManager.GetJetskiSetup(m_JetskiSelected);

        // The cast maps i = 0, 1, 2 onto eCustomisationType, so those three enum values index the
        // cached arrays.
        for (int i = 0; i < 3; i++)
        {
            m_CustomisationLevel[i]      = Main.SaveDataPlayer.GetJestkiCustomisationLevel(m_JetskiSelected, (Enums.eCustomisationType)i);
            m_CustomisationMaxLevel[i]   = m_CurrentJetskiData.GetMaxLevel((Enums.eCustomisationType)i);
            m_CustomisationEquipped[i]   = (int)Main.SaveDataPlayer.GetEquippedJestkiCustomisation(m_JetskiSelected, (Enums.eCustomisationType)i);
        }
    }

    /// <summary>
    /// If the slot is already equipped, it returns before any write or redraw.
    /// </summary>
    private void SelectButtonPressed(Enums.eCustomisationType type, Enums.eCutomisationLevel level)
    {
        //Ignore if already selected
        if (Main.SaveDataPlayer.GetEquippedJestkiCustomisation(m_JetskiSelected, type) == level)
            return;

        Main.SaveDataPlayer.SetEquippedJestkiCustomisation(m_JetskiSelected, type, level);

        // Re-caches so m_CustomisationEquipped holds the new slot before the redraw compares
        // against it. All four slots of this type are redrawn because the equipped icon must leave
        // the old slot.
        RefreshData();

        //Refresh ALL elements as Equipped status may need to update on multiple elements
        for (int i = 0; i < 4; i++)
            RefreshElement(type, (Enums.eCutomisationLevel)i);

        ApplyJetskiCustomisation();
    }

    private void UnlockButtonPressed(Enums.eCustomisationType type, Enums.eCutomisationLevel level)
    {
        // Cost is looked up for the clicked slot. When the player has too few cans, for example 40
        // cans against a cost of 50, nothing changes and there is no feedback.
        int nCost = Main.MetagameManager.GetJetskiSetup(m_JetskiSelected).GetUnlockCost(type, (int)level);

        if (nCost <= Main.SaveDataPlayer.SprayCans)
        {
            Main.SaveDataPlayer.SprayCans -= nCost;

            // Sets the level to the clicked slot rather than adding one. Unlocking slot 2 makes
            // the current level 2.
            Main.SaveDataPlayer.SetJetskiCustomisationLevel(m_JetskiSelected, type, level);

            // Saved to disk right away, so the spent cans and the unlock are stored together.
            Main.SaveDataManager.SaveGame();

            RefreshData();

            // The next slot is redrawn too, because it has just become current + 1 and now gets
            // the unlock button. The < 4 check keeps the index inside the four holders.
            RefreshElement(type, level);

            //Unlock next level up button if possible
            if ((int)level + 1 < 4)
                RefreshElement(type, level + 1);
        }
    }

    void RefreshJetskiModel()
    {
        // The 3D preview is rebuilt before customisation is applied to it.
        m_CustomisationScreen3D.RefreshModel();

        ApplyJetskiCustomisation();
    }

    void ApplyJetskiCustomisation()
    {
    }

    void RefreshAllElements()
    {
        // 4 slots × 3 types gives 12 RefreshElement calls.
        for (int i = 0; i < 4; i++)
        {   
            RefreshElement(Enums.eCustomisationType.MAIN_COLOR,      (Enums.eCutomisationLevel)i);
            RefreshElement(Enums.eCustomisationType.SADDLE_COLOR,    (Enums.eCutomisationLevel)i);
            RefreshElement(Enums.eCustomisationType.WAKE_TRAIL,      (Enums.eCutomisationLevel)i);
        }
    }

    /// <summary>
    /// Refreshes customisation element.
    /// 
    /// refreshSlot is equal to enum Enums.eCutomisationLevel 
    /// refreshSlot 0 being the first setup (1 = 2nd, 2=3rd, 3=4th)
    /// </summary>
    void RefreshElement(Enums.eCustomisationType type, Enums.eCutomisationLevel refreshSlot)
    {
        cSetupHolder elementHolder = null;
        int refreshSlotValue = (int)refreshSlot;

        //Get the selected holder array
        switch (type)
        {
            case Enums.eCustomisationType.MAIN_COLOR:
                elementHolder = m_MainColorHolder[refreshSlotValue];
                break;
            case Enums.eCustomisationType.SADDLE_COLOR:
                elementHolder = m_SaddleColorHolder[refreshSlotValue];
                break;
            case Enums.eCustomisationType.WAKE_TRAIL:
                elementHolder = m_WakeTrailHolder[refreshSlotValue];
                break;
            default:
                Debug.LogError("Nothing to see here... Cannot refresh element: " + type + " " + refreshSlotValue);
            break;
        }

        // Values come from the RefreshData cache. The -1 checks below fall back to live queries.
        int currentLevel = m_CustomisationLevel[(int)type];
        int maxLevel = m_CustomisationMaxLevel[(int)type];

        if (currentLevel == -1)
        {
            currentLevel = Main.SaveDataPlayer.GetJestkiCustomisationLevel(m_JetskiSelected, type);
        }

        if (maxLevel == -1)
        {
            maxLevel = m_CurrentJetskiData.GetMaxLevel(type);
        }

        // A slot above the jetski's max level is hidden entirely. With maxLevel 2, slot 3 loses
        // its select, unlock, lock and equipped visuals.
        bool customisationMaxLevelUnlocked = true;

        //QuickBugFix for prizes, make sure it isnt higher than the max we have in the game

        if (refreshSlotValue > maxLevel)
            customisationMaxLevelUnlocked = false;

        if (!customisationMaxLevelUnlocked)
        {
            //Hide other vars
            if (elementHolder.m_UnlockButton != null && elementHolder.m_UnlockButton.gameObject.activeSelf)
                elementHolder.m_UnlockButton.gameObject.SetActive(false);
            
            if (elementHolder.m_IconLock != null && elementHolder.m_IconLock.activeSelf)
                elementHolder.m_IconLock.SetActive(false);

            //Hide select button if showing
            if (elementHolder.m_SelectButton.gameObject.activeSelf)
                elementHolder.m_SelectButton.gameObject.SetActive(false);
            
            //Hide equipped icon if !locked
            if (elementHolder.m_IconEquipped.activeSelf)
                elementHolder.m_IconEquipped.SetActive(false);

            //End Refresh as there isnt any more to do below
            return;

        }
        else
        {
            //Make sure select button is on
            if (!elementHolder.m_SelectButton.gameObject.activeSelf)
                elementHolder.m_SelectButton.gameObject.SetActive(true);
        }

        //SET STATIC PARTS

        //Fill Color or Color Data
        if (type == Enums.eCustomisationType.MAIN_COLOR)
        {
            // Colour rows tint the image, while the wake-trail row swaps its sprite through
            // overrideSprite.
            elementHolder.m_ColorImage.color = m_CurrentJetskiData.GetMainColor((int)refreshSlot);
        }
        else if(type == Enums.eCustomisationType.SADDLE_COLOR)
        {
            elementHolder.m_ColorImage.color = m_CurrentJetskiData.GetSaddleColor((int)refreshSlot);
        }
        else
        {
            elementHolder.m_ColorImage.overrideSprite = m_CurrentJetskiData.GetWakeTrailSprite((int)refreshSlot);
        }

        //SELECT BUTTON... 

        //SETUP REFRESH BOOLS
            
        //Is Player allowed to choose this?
        bool selectButtonInteractive    = refreshSlotValue <= currentLevel  ? true: false;

        //Does this need an unlock button
        bool unlockButtonActive         = true;
            // Only the slot directly above the current level offers an unlock. With currentLevel
            // 1, slots 0 and 1 are selectable, slot 2 shows its price, and slot 3 is neither
            // selectable nor unlockable and shows the lock icon.
            unlockButtonActive = currentLevel + 1 == (int)refreshSlot ? true : false;

        //IMPLEMENT BOOLS

        elementHolder.m_SelectButton.enabled = selectButtonInteractive;

        //Show Unlock button only if we have one and only if refresh is current +1 level
        if(elementHolder.m_UnlockButton != null)
        {
            //Undo active if we don't need to unlock this level yet
            elementHolder.m_UnlockButton.gameObject.SetActive(unlockButtonActive);

            //Do text
            if (unlockButtonActive)
            {
                // The price text is set only while the unlock button is shown.
                int cost = m_CurrentJetskiData.GetUnlockCost(type, (int)refreshSlot);

                // Passes the cost as a number through TextMeshPro's formatting overload instead of
                // building a string.
                elementHolder.m_UnlockPriceText.SetText("{0}",cost);
            }
        }
            
        //Show/Hide lock icon
        if (elementHolder.m_IconLock != null && elementHolder.m_IconLock.activeSelf == selectButtonInteractive)
            elementHolder.m_IconLock.SetActive(!selectButtonInteractive);

        //Show/Hide equipped icon
        bool equippedIconActive = m_CustomisationEquipped[(int)type] == (int)refreshSlot;

        // Each icon is toggled only when its state differs, matching the other activeSelf checks
        // in this method.
        if (elementHolder.m_IconEquipped.activeSelf != equippedIconActive)
            elementHolder.m_IconEquipped.SetActive(equippedIconActive);
    }

}
