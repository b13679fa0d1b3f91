/*
 * Drives the island build screen, where five house slots and five prop slots show which upgrades
 * are done. The two buy buttons show the next price or a finished icon, and a rewarded-video build
 * button may be offered for one side. Refresh recomputes all of this from the selected island's
 * saved upgrade levels on every enable, and Update shows the chosen video button only while an
 * advert is ready. After an upgrade, CloseIfCannotUpgrade decides whether to stay or return to the
 * title screen. ShowFTUE and FTUEComplete highlight the house button during the first-build
 * tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using TMPro;
using UnityEngine.UI;

public class cIslandUpgradesScreen : MonoBehaviour
{
    /// <summary>
    /// For each island index 0 to 4, maps each upgrade index to its house icon resource path, and
    /// the next array does the same for props; both are filled in Awake.
    /// </summary>
    private Dictionary<int, string>[] m_HouseUpgradeIconPaths = new Dictionary<int, string>[5];
    private Dictionary<int, string>[] m_PropsUpgradeIconPaths = new Dictionary<int, string>[5];
    public Image[] m_HouseElementsImages;
    public GameObject[] m_HouselementsCheckmarks;

    public Image[]    m_PropsImages;
    public GameObject[] m_PropsCheckmarks;

    public GameObject m_HouseUpgradesButton;
    public TextMeshProUGUI m_HouseUpgradePriceText;
    public GameObject m_HouseVideoUpgradeButton;

    public GameObject m_PropsUpgradesButton;
    public TextMeshProUGUI m_PropsUpgradePriceText;
    public GameObject m_PropsVideoUpgradeButton;

    public GameObject m_HouseFinishedIcon;
    public GameObject m_PropsFinishedIcon;
    public TextMeshProUGUI m_IslandName;

    // FTUE pointer
    public GameObject m_FTUEPointer;
    public GameObject m_Foreground;
    public Canvas m_HouseUpgradesPanelCanvas;

    /// <summary>
    /// CloseIfCannotUpgrade acts only while this is true, and it clears the flag itself.
    /// </summary>
    [HideInInspector]
    public bool m_bCurrentlyUpgrading = false;

    public Material m_SilhouetteLockedMaterial;
    public Material m_SilhouetteUnlockedMaterial;

    private const cAdvertsManager.VideoRewardItem HOUSE_BUILD_VIDEO = cAdvertsManager.VideoRewardItem.VIDEO_BUILD_HOUSE;
    private const cAdvertsManager.VideoRewardItem PROPS_BUILD_VIDEO = cAdvertsManager.VideoRewardItem.VIDEO_BUILD_PROPS;

    /// <summary>
    /// The video build chosen in Refresh. Null hides both video buttons and stops Update from
    /// polling.
    /// </summary>
    private cAdvertsManager.VideoRewardItem? m_NextVideoBuild;

    /// <summary>
    /// Starts as NONE, so the first Refresh loads icons for any other island value.
    /// </summary>
    private Enums.eIsland m_LastSelectedIsland = Enums.eIsland.NONE;

    //-----------------
    void Awake()
    {
        cIslandManager islandManager = Main.IslandManager;

        islandManager.m_IslandsUpgradeScreen = this;

        for (int iIslandCounter = 0; iIslandCounter < 5; iIslandCounter++)
        {
            // Create house icon paths
            m_HouseUpgradeIconPaths[iIslandCounter] = new Dictionary<int, string>();
            m_PropsUpgradeIconPaths[iIslandCounter] = new Dictionary<int, string>();

            for (int iUpgradeCounter = 0; iUpgradeCounter < 5; iUpgradeCounter++)
            {
                // Upgrade index 2 maps to House_3 and Props_3; the folder is the enum name for the
                // island index.
                m_HouseUpgradeIconPaths[iIslandCounter].Add(iUpgradeCounter, "UpgradeIcons/" + (Enums.eIsland)(iIslandCounter) + "/House_" + (iUpgradeCounter + 1));
                m_PropsUpgradeIconPaths[iIslandCounter].Add(iUpgradeCounter, "UpgradeIcons/" + (Enums.eIsland)(iIslandCounter) + "/Props_" + (iUpgradeCounter + 1));
            }
        }

        // Once the build tutorial is done, the house panel canvas no longer keeps its own sort
        // order.
        if (Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.BUILD) == true)
        {
            m_HouseUpgradesPanelCanvas.overrideSorting = false;
        }
    }

    //-----------------
    void OnEnable()
    {
        Refresh();
        Main.IslandManager.m_CurrentIsland.EnteredIslandUpgradeScreen();
    }

    //-----------------
    void Update()
    {
        // Polled every frame so the video button follows advert readiness while the screen stays
        // open.
        if(m_NextVideoBuild != null)
        {
            bool rewardVideoReady = Main.AdvertsManager.IsReadyToShowRewardedVideo((cAdvertsManager.VideoRewardItem)m_NextVideoBuild);

            SetVideoUpgradeButtonActive((cAdvertsManager.VideoRewardItem)m_NextVideoBuild, rewardVideoReady);
        }
    }

    //-----------------
    private void Refresh()
    {
        Enums.eIsland eIsland = Main.SaveDataPlayer.TitleIslandSelected;

        Enums.eIslandUpgrade eHouseUpgradeLevel = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(eIsland);
        Enums.eIslandUpgrade ePropsUpgradeLevel = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel(eIsland);


        for (int iUpgradeCounter = 0; iUpgradeCounter < 5; iUpgradeCounter++)
        {
            // Slots up to and including the level's integer value count as done. A value of 2
            // gives slots 0, 1 and 2 the unlocked material and a checkmark.
            bool bIsUpgradeLocked = (iUpgradeCounter <= (int)eHouseUpgradeLevel);

            m_HouseElementsImages[iUpgradeCounter].material = bIsUpgradeLocked ? m_SilhouetteUnlockedMaterial : m_SilhouetteLockedMaterial;
            m_HouselementsCheckmarks[iUpgradeCounter].gameObject.SetActive(bIsUpgradeLocked);

            bIsUpgradeLocked = (iUpgradeCounter <= (int)ePropsUpgradeLevel);

            m_PropsImages[iUpgradeCounter].material = bIsUpgradeLocked ? m_SilhouetteUnlockedMaterial : m_SilhouetteLockedMaterial;
            m_PropsCheckmarks[iUpgradeCounter].gameObject.SetActive(bIsUpgradeLocked);
        }

        // Prices stay at int.MaxValue for a side that is maxed out.
        int iHouseUpgradePrice = int.MaxValue;
        int iPropsUpgradePrice = int.MaxValue;

        // Set the price and hide the button if maxxed out
        bool bIsHouseUpgradeMaxxedOut = eHouseUpgradeLevel == Enums.eIslandUpgrade.UPGRADE_5;

        m_HouseUpgradesButton.SetActive(!bIsHouseUpgradeMaxxedOut);
        m_HouseFinishedIcon.SetActive(bIsHouseUpgradeMaxxedOut);
        if (!bIsHouseUpgradeMaxxedOut)
        {
            iHouseUpgradePrice = Main.IslandManager.GetHouseUpgradePrice(eIsland, eHouseUpgradeLevel);
            cGlobalData.SetFormattedNumber(m_HouseUpgradePriceText, iHouseUpgradePrice);
        }

        bool bIsPropsUpgradeMaxxedOut = ePropsUpgradeLevel == Enums.eIslandUpgrade.UPGRADE_5;

        m_PropsUpgradesButton.SetActive(!bIsPropsUpgradeMaxxedOut);
        m_PropsFinishedIcon.SetActive(bIsPropsUpgradeMaxxedOut);
        if (!bIsPropsUpgradeMaxxedOut)
        {
            iPropsUpgradePrice = Main.IslandManager.GetPropsUpgradePrice(eIsland, ePropsUpgradeLevel);
            cGlobalData.SetFormattedNumber(m_PropsUpgradePriceText, iPropsUpgradePrice);
        }

        // The video build is offered only after the build tutorial, and it goes to the cheaper
        // open side, with props winning a tie. House 500 and props 300 give props, while house 200
        // and props 300 give house. With props maxed it is house, and with both sides maxed there
        // is none.
        if(!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.BUILD))
        {
            m_NextVideoBuild = null;
        }
        else if (!bIsPropsUpgradeMaxxedOut)
        {
            if (bIsHouseUpgradeMaxxedOut || iHouseUpgradePrice >= iPropsUpgradePrice)
            {
                m_NextVideoBuild = PROPS_BUILD_VIDEO;
            }
            else
            {
                m_NextVideoBuild = HOUSE_BUILD_VIDEO;
            }
        }
        else if (!bIsHouseUpgradeMaxxedOut)
        {
            m_NextVideoBuild = HOUSE_BUILD_VIDEO;
        }
        else
        {
            m_NextVideoBuild = null;
        }

        // The side not chosen is hidden now; the chosen one is left for Update to show once an
        // advert is ready.
        if (m_NextVideoBuild != HOUSE_BUILD_VIDEO)
        {
            SetVideoUpgradeButtonActive(HOUSE_BUILD_VIDEO, false);
        }

        if (m_NextVideoBuild != PROPS_BUILD_VIDEO)
        {
            SetVideoUpgradeButtonActive(PROPS_BUILD_VIDEO, false);
        }

        // Icons reload only when the island changed, because ReloadIcons unloads and reloads
        // sprites.
        if (eIsland != m_LastSelectedIsland)
        {
            ReloadIcons();
        }

        m_LastSelectedIsland = eIsland;

        m_IslandName.text = Main.IslandManager.GetIslandName(eIsland, true);
    }
    
    //-----------------
    public void CloseIfCannotUpgrade()
    {
        // If cannot upgrade (house AND prop are maxed out, or player does not have enough gold to buy either), return home (titleScreen)
        if (m_bCurrentlyUpgrading == false)
        {
            // Nothing was completed, ignore this
            return;
        }

        // Cleared first so that each upgrade is checked only once.
        m_bCurrentlyUpgrading = false;

        Enums.eIsland eIsland = Main.SaveDataPlayer.TitleIslandSelected;

        Enums.eIslandUpgrade eHouseUpgradeLevel = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(eIsland);
        Enums.eIslandUpgrade ePropsUpgradeLevel = Main.SaveDataPlayer.GetIslandPropsUpgradeLevel(eIsland);

        // While the name entry tutorial is pending and the name can still be edited, a combined
        // integer level of 7 or more, such as 4 and 3, returns to the title screen without the
        // rate-me popup.
        if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.NAME_ENTRY) && Main.PlayerSettings.PlayerNameCanBeEdited == true)
        {
            int iTotalUpgradeLevel = (int)eHouseUpgradeLevel + (int)ePropsUpgradeLevel;

            if(iTotalUpgradeLevel >= 7)
            {
                Main.AdvertsManager.ReturningFromCompletedBuild();

                Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
                return;
            }
        }

        int iCoinsBalance = Main.SaveDataPlayer.Coins;

        bool bHouseIsMaxedOut = eHouseUpgradeLevel == Enums.eIslandUpgrade.UPGRADE_5;
        bool bPropsIsMaxedOut = ePropsUpgradeLevel == Enums.eIslandUpgrade.UPGRADE_5;

        // A maxed-out side never counts as purchasable, and its price is not looked up.
        bool bCanPurchaseHouseUpgrade = !bHouseIsMaxedOut && iCoinsBalance >= Main.IslandManager.GetHouseUpgradePrice(eIsland, eHouseUpgradeLevel);
        bool bCanPurchasePropsUpgrade = !bPropsIsMaxedOut && iCoinsBalance >= Main.IslandManager.GetPropsUpgradePrice(eIsland, ePropsUpgradeLevel);

        // If neither upgrade is available
        if (bCanPurchaseHouseUpgrade == false && bCanPurchasePropsUpgrade == false)
        {
            // Go back to titlescreen
            Main.AdvertsManager.ReturningFromCompletedBuild();

            Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
        }
        else
        {
            // Stay on the page, and refresh so we can buy something
            Refresh();
            Main.UIManager.ShowPage(cPage.ePage.BUILD_SCREEN);
        }

        // Shown in both the title-screen case and the stay case, but not after the name-entry
        // return above.
        Main.GameManager.ShowRateMePopup();
    }
    //-----------------
    private void ReloadIcons()
    {
        int eIsland = (int)Main.SaveDataPlayer.TitleIslandSelected;

        for (int i = 0; i < 5; i++)
        {
            // Sprites loaded for the previous island are unloaded before being replaced.
            if (m_HouseElementsImages[i].overrideSprite != null)
                Resources.UnloadAsset(m_HouseElementsImages[i].overrideSprite);
            if (m_PropsImages[i].overrideSprite != null)
                Resources.UnloadAsset(m_PropsImages[i].overrideSprite);

            // The selected island's integer value indexes the path arrays, so it must be 0 to 4.
            m_HouseElementsImages[i].overrideSprite = Resources.Load<Sprite>(m_HouseUpgradeIconPaths[eIsland][i]);
            m_PropsImages[i].overrideSprite =  Resources.Load<Sprite>(m_PropsUpgradeIconPaths[eIsland][i]);
        }
    }

    //-----------------
    public void ShowFTUE()
    {
        Enums.eIsland eIsland = Main.SaveDataPlayer.TitleIslandSelected;
        Enums.eIslandUpgrade eHouseUpgradeLevel = Main.SaveDataPlayer.GetIslandHouseUpgradeLevel(eIsland);

        // The tutorial runs only when the house is at UPGRADE_1. At any other level it is marked
        // complete and saved at once.
        if (eHouseUpgradeLevel == Enums.eIslandUpgrade.UPGRADE_1)
        {
            // All build-screen buttons are disabled first, then only the house button is
            // re-enabled.
            Main.UIManager.TryGetPage(cPage.ePage.BUILD_SCREEN).SetButtonsInteractable(false);
            m_HouseUpgradesButton.GetComponent<Button>().interactable = true;

            Animator anim = m_HouseUpgradesButton.GetComponent<Animator>();
            anim.runtimeAnimatorController = Main.TweakablesManager.m_FTUEButtonController;
            m_HouseUpgradesPanelCanvas.overrideSorting = true;
            m_FTUEPointer.SetActive(true);
            m_Foreground.SetActive(true);

            // Refresh our bossbar
            Main.BossBarScreen.Refresh();
            Main.UIManager.ShowPage(cPage.ePage.BOSS_BAR_SCREEN);
        }
        else
        {
            m_HouseUpgradesPanelCanvas.overrideSorting = false;
            Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.BUILD, true);
            Main.SaveDataManager.SaveGame();
        }
    }
    //-----------------
    public void FTUEComplete()
    {
        // Undoes ShowFTUE's changes only while BUILD is incomplete; later calls do nothing.
        if(Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.BUILD) == false)
        {
            m_Foreground.SetActive(false);
            m_FTUEPointer.SetActive(false);
            m_HouseUpgradesPanelCanvas.overrideSorting = false;
            Animator anim = m_HouseUpgradesButton.GetComponent<Animator>();
            anim.runtimeAnimatorController = Main.TweakablesManager.m_SharedButtonController;
            Main.UIManager.TryGetPage(cPage.ePage.BUILD_SCREEN).SetButtonsInteractable(true);

            Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.BUILD, true);
            Main.SaveDataManager.SaveGame();
        }
    }

    //-----------------
    private void SetVideoUpgradeButtonActive(cAdvertsManager.VideoRewardItem item, bool active)
    {
        GameObject button = null;
        switch (item)
        {
            case cAdvertsManager.VideoRewardItem.VIDEO_BUILD_HOUSE: button = m_HouseVideoUpgradeButton; break;
            case cAdvertsManager.VideoRewardItem.VIDEO_BUILD_PROPS: button = m_PropsVideoUpgradeButton; break;
        }

        // The button and its parent layout change only when the flag differs, so Update's
        // per-frame calls don't rebuild the layout every frame.
        if (button.activeSelf != active)
        {
            button.SetActive(active);
            LayoutRebuilder.MarkLayoutForRebuild(button.transform.parent as RectTransform);
        }
    }
}
