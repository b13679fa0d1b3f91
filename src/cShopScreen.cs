/*
 * Drives the shop page. It fills the chest gem prices from tweakables and decides which starter,
 * jetski and gem packs to show, using the price and pack data held by Main.IAPHelper. While
 * enabled it listens to three IAPHelper events that only set a flag, and Update then runs the
 * rebuild, so several events in one frame cause one rebuild. Chests are bought with gems spent
 * locally and open on the chest screen. Real-money packs go through StartPurchasing, which logs an
 * analytics event before handing the product ID to IAPHelper. Update also leaves the shop for the
 * title flow when IAPHelper reports unresolved pack purchases.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using System.Collections.Generic;

public class cShopScreen : MonoBehaviour, IAwake
{
    /// <summary>
    /// Widgets for the starter pack, set in the inspector. m_IDStem is the key passed to the
    /// IAPHelper lookups and to the save-data purchase checks.
    /// </summary>
    [System.Serializable]
    public class cStarterPack
    {
        public string m_IDStem;
        public GameObject m_Holder;
        public GameObject m_CurrencyHonder;
        public VerticalLayoutGroup m_BuyLayoutGroup;
        public TextMeshProUGUI m_Description;
        public TextMeshProUGUI m_GemsAmount;
        public TextMeshProUGUI m_CoinsAmount;
        public TextMeshProUGUI m_Price;

    }
    /// <summary>
    /// Groups the jetski pack entries. m_Holder shows when at least one pack is offered, and
    /// m_Spacer only when more than one is.
    /// </summary>
    [System.Serializable]
    public class cJetskiPacks
    {
        public GameObject m_Holder;
        public GameObject m_Spacer;
        public cJetskiPack[] m_Packs;
    }
    [System.Serializable]
    public class cJetskiPack
    {
        public string m_IDStem;
        public GameObject m_Holder;
        public TextMeshProUGUI m_Price;
    }

    /// <summary>
    /// The position of an entry in m_GemPacks is the pack index that TryToBuyGemPack and the two
    /// Search methods take.
    /// </summary>
    [System.Serializable]
    public class cGemPack
    {
        public string m_IDStem;
        public GameObject m_Holder;
        public TextMeshProUGUI m_Amount;
        public TextMeshProUGUI m_Price;
    }

    public TextMeshProUGUI m_SilverChestGems;
    public TextMeshProUGUI m_GoldChestGems;
    public TextMeshProUGUI m_PlatinumChestGems;

    public cStarterPack m_StarterPack;
    public cJetskiPacks m_JetskiPacks;
    public cGemPack[] m_GemPacks;
    public GameObject m_GemPacksHolder;
    public GameObject m_RestorePurchasesHolder;

    public GameObject m_GemPacksUnavailableHolder;
    public GameObject m_RemoveAdsHolder;
    public GameObject m_Content;


    /// <summary>
    /// Filled in OnAwake with the starter pack stem first, then each jetski pack stem in array
    /// order. Gem pack stems are not added.
    /// </summary>
    [HideInInspector]
    public List<string> m_PackIDStems = new List<string>();

    /// <summary>
    /// Registers this instance as Main.ShopScreen. RefreshGemPackAvailability reads m_GemPacks back
    /// through Main.ShopScreen. m_StarterPack and m_JetskiPacks.m_Packs must be assigned before
    /// this runs.
    /// </summary>
    public void OnAwake ()
	{
        Main.ShopScreen = this;
        Main.ClassInitialised(this);
        m_PackIDStems.Add(m_StarterPack.m_IDStem);
        for (int i = 0; i < m_JetskiPacks.m_Packs.Length; ++i)
        {
            m_PackIDStems.Add(m_JetskiPacks.m_Packs[i].m_IDStem);
        }
    }

    /// <summary>
    /// The chest price labels are set once here, so later changes to the tweakable prices are not
    /// shown.
    /// </summary>
    void Start()
    {
        cGlobalData.SetFormattedNumber(m_SilverChestGems, Main.TweakablesManager.m_SilverPrice);
        cGlobalData.SetFormattedNumber(m_GoldChestGems, Main.TweakablesManager.m_GoldPrice);
        cGlobalData.SetFormattedNumber(m_PlatinumChestGems, Main.TweakablesManager.m_PlatinumPrice);
    }

    /// <summary>
    /// Refreshes at once so the page is correct when it opens, because events raised while it was
    /// disabled were not received. Then it subscribes so later changes only set the refresh flag.
    /// </summary>
    void OnEnable()
    {
        RefreshAvailability();
        Main.IAPHelper.OnAvailableProductsChanged += SetRefreshRequired;
        Main.IAPHelper.OnIAPuPacksUpdate += SetRefreshRequired;
        Main.IAPHelper.OnAnyPurchaseSuccess += SetRefreshRequired;
    }

    /// <summary>
    /// Unsubscribing is skipped when Main.IAPHelper is null at that point.
    /// </summary>
    void OnDisable()
    {
        if (Main.IAPHelper != null)
        {
            Main.IAPHelper.OnAvailableProductsChanged -= SetRefreshRequired;
            Main.IAPHelper.OnIAPuPacksUpdate -= SetRefreshRequired;
            Main.IAPHelper.OnAnyPurchaseSuccess -= SetRefreshRequired;
        }
    }

    /// <summary>
    /// Set by SetRefreshRequired and cleared at the end of RefreshAvailability.
    /// </summary>
    private bool m_bRefreshRequired;

    /// <summary>
    /// Order matters. A queued purchase-start screen suppresses everything, including a pending
    /// refresh. The refresh then runs even during a page transition. Leaving the shop happens only
    /// when the page is not transitioning and IAPHelper reports unresolved pack purchases.
    /// </summary>
    void Update()
    {
        if (Main.IAPHelper.UpdatePurchaseStartingScreen()) // If there is a request in the queue to start a purchase screen, ignore Update.
        {
            return;
        }

        cPage shopPage = Main.UIManager.TryGetPage(cPage.ePage.SHOP_SCREEN);

        if (m_bRefreshRequired)
        {
            RefreshAvailability();
        }
        if (shopPage.IsInTransition())
        {
            return;
        }
        if (Main.IAPHelper.HasAnyUnresolvedPackPurchases() == false)
        {
            return;
        }

        // Must come from somewhere else, like an unresolved purchase after restarting the game.
        Main.UIManager.HidePage(cPage.ePage.SHOP_SCREEN);
        // From the chests or build screen, that page is hidden as well and the game state goes
        // back to TITLE_SCREEN. Character select only closes its own screen and starts no state
        // here.
        if (Main.GameManager.m_State == cGameManager.eState.CHESTS_SCREEN)
        {
            Main.UIManager.HidePage(cPage.ePage.CHESTS_SCREEN);
            Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
            return;
        }
        if (Main.GameManager.m_State == cGameManager.eState.BUILD_SCREEN)
        {
            Main.UIManager.HidePage(cPage.ePage.BUILD_SCREEN);
            Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
            return;
        }
        if (Main.GameManager.m_State == cGameManager.eState.CHARACTER_SELECT_DISPLAY)
        {
            Main.CharacterSelectScreen.Close();
            return;
        }
        if (Main.GameManager.m_State == cGameManager.eState.JETSKI_SELECT)
        {
            Main.JetskiSelectScreen.CloseButtonPressed();
            Main.GameManager.StartState(cGameManager.eState.TITLE_SCREEN);
            return;
        }
        // Shop closed probably on Title screen.
        Main.GameManager.ShopClosedForPackPresentation();
        // On the fallback path the title and boss bar screens are refreshed before they are shown
        // again.
        Main.TitleScreen.Refresh();
        Main.BossBarScreen.Refresh();
        Main.UIManager.ShowPage(cPage.ePage.TITLE_SCREEN);
        Main.UIManager.ShowPage(cPage.ePage.BOSS_BAR_SCREEN);
        return;
    }

    /// <summary>
    /// Gets the price from the tweakables, and -1 remains for any other chest type. Example: with
    /// 120 gems and a price of 100, the new count of 20 is saved. A chest with a random unlocked
    /// island goes into SLOT_SHOP and opens with source BUY, and the shop is hidden. With 80 gems
    /// the count would be -20, so nothing is spent and the not-enough-gems popup is shown.
    /// </summary>
    public void TryToBuyChest( Enums.eChestType chestQuality )
	{
		int iPrice = -1;
		switch( chestQuality )
		{
		case Enums.eChestType.SILVER:
			iPrice = Main.TweakablesManager.m_SilverPrice;
			break;
		case Enums.eChestType.GOLD:
			iPrice = Main.TweakablesManager.m_GoldPrice;
			break;
		case Enums.eChestType.PLATINUM:
			iPrice = Main.TweakablesManager.m_PlatinumPrice;
			break;
		}

		// A price of 0 passes this check, and the chest is then given for free.
		if( iPrice < 0 )
		{
			Debug.LogError( "Invalid chest cost" );
			return;
		}

		int iNewCount = Main.SaveDataPlayer.Gems - iPrice;
		if( iNewCount >= 0 )
		{
			Main.SaveDataPlayer.Gems = iNewCount;
			Main.UIManager.UpdateText( cTextUpdater.eText.OVERALL_GEMS, Main.SaveDataPlayer.Gems, false );

			Enums.eIsland island = Main.IslandManager.GetRandomUnlockedIsland();
			Main.SaveDataPlayer.PutChestInSlot(Enums.eChestSlot.SLOT_SHOP, chestQuality, island );

			Main.ChestsScreen.OpenChest( Enums.eChestSlot.SLOT_SHOP, Enums.eChestSource.BUY );

			Main.UIManager.HidePage( cPage.ePage.SHOP_SCREEN );
		}

		else
		{
			// The lambda captures iPrice, so the popup can read the cost the player was short of.
			Main.NotEnoughGemsPopup.Show(
				() =>
				{
					return iPrice;
				},
				null
			);
		}
	}

    /// <summary>
    /// IAPHelper turns the stem into a product ID. A null or empty result makes StartPurchasing
    /// return without doing anything.
    /// </summary>
    public void TryToBuyBundle()
    {
        string productID = Main.IAPHelper.SearchForProductID(m_StarterPack.m_IDStem);
        StartPurchasing(productID);
    }

    /// <summary>
    /// pack must be a valid index into m_GemPacks, or the array access throws
    /// IndexOutOfRangeException. The same holds for TryToBuyJetski with m_JetskiPacks.m_Packs.
    /// </summary>
    public void TryToBuyGemPack(int pack )
    {
        string productID = Main.IAPHelper.SearchForProductID(m_GemPacks[pack].m_IDStem);
        StartPurchasing(productID);
    }

    public void TryToBuyJetski(int pack)
    {
        string productID = Main.IAPHelper.SearchForProductID(m_JetskiPacks.m_Packs[pack].m_IDStem);
        StartPurchasing(productID);
    }

    public string SearchForGemPackPrice ( int pack )
    {
        return Main.IAPHelper.SearchForPrice(m_GemPacks[pack].m_IDStem);
    }

    /// <summary>
    /// Null means IAPHelper has no gem amount for this stem, and RefreshGemPackAvailability then
    /// hides the pack.
    /// </summary>
    public int? SearchForGemPackAmount(int pack)
    {
        return Main.IAPHelper.SearchForGemAmount(m_GemPacks[pack].m_IDStem);
    }

    /// <summary>
    /// A null or empty productID is ignored without any logging. Otherwise an "iap-click" event
    /// records the last page and the last button, or "None" when no button was recorded, before the
    /// purchase starts.
    /// </summary>
    public void StartPurchasing(string productID)
    {
        if (string.IsNullOrEmpty(productID))
        {
            return;
        }
        string lastButton = Main.ScreenEventHelper.LastButton;

        VALVATOR.addEvent("iap", "iap-click", Main.ScreenEventHelper.LastPage.ToString(), productID, null, null, lastButton == null ? "None" : lastButton);
        Main.IAPHelper.StartPurchasing(productID);
    }


    /// <summary>
    /// The non-short-circuit |= makes all three section refreshes run, even after one has already
    /// found an item. The "unavailable" holder shows only when all three sections are empty. The
    /// remove-ads holder stays visible until the PLAYER_HAS_PURCHASED setting is true.
    /// </summary>
    private void RefreshAvailability()
    {
        bool isItemAvailable = RefreshStarterPackAvailability();
        isItemAvailable |= RefreshJetskiPacksAvailability();
        isItemAvailable |= RefreshGemPackAvailability();

        if (m_RestorePurchasesHolder != null)
        {
            // Disable as design not approved (compared to video).
            m_RestorePurchasesHolder.SetActive(false);
        }

        m_GemPacksUnavailableHolder.SetActive(!isItemAvailable);
        // The sections were toggled above, so the content layout is marked for rebuild to reflow
        // it.
        LayoutRebuilder.MarkLayoutForRebuild(m_Content.transform as RectTransform);
        m_RemoveAdsHolder.SetActive( !Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_PURCHASED) );
        m_bRefreshRequired = false;
    }
    /// <summary>
    /// The starter pack is offered only when all of these hold: it was not yet bought, the
    /// SELECT_NEW_JETSKI FTUE is complete, it has no unresolved purchase, and both a price and
    /// parseable pack content are found. In every other case the holder is hidden and its labels
    /// keep their old text.
    /// </summary>
    bool RefreshStarterPackAvailability ()
    {
        bool isItemAvailable = false;

        if (Main.SaveDataPlayer.HasPackBeenPurchased(m_StarterPack.m_IDStem) == false && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SELECT_NEW_JETSKI) && Main.IAPHelper.GetUnresolvedPurchase(m_StarterPack.m_IDStem) == null)
        {
            string price = Main.IAPHelper.SearchForPrice(m_StarterPack.m_IDStem);
            Dictionary<string, object> starterPack = Main.IAPHelper.SearchForIAPuPack(m_StarterPack.m_IDStem);
            cPackValue.sContent content;
            if (price != null && starterPack != null && cPackValue.TryGetContent(starterPack, out content))
            {
                // A pack with no coins and no gems hides the currency row and shows the Wyvern
                // jetski name as its description. Any positive coin or gem amount shows the
                // contents text instead.
                if (content.coins <= 0 && content.gems <= 0)
                {
                    m_StarterPack.m_CurrencyHonder.SetActive(false);
                    m_StarterPack.m_Description.SetText(ScriptLocalization.Jetski_names.Wyvern);
                }
                else
                {
                    m_StarterPack.m_CurrencyHonder.SetActive(true);
                    m_StarterPack.m_Description.SetText(ScriptLocalization.UI.StarterPackContents);
                }
                // Turning the layout group off and on makes Unity mark it dirty, so the buy row is
                // laid out again after the currency row and description change.
                m_StarterPack.m_BuyLayoutGroup.enabled = false;
                m_StarterPack.m_BuyLayoutGroup.enabled = true;

                m_StarterPack.m_Price.SetText(price);
                cGlobalData.SetFormattedNumber(m_StarterPack.m_CoinsAmount, content.coins);
                cGlobalData.SetFormattedNumber(m_StarterPack.m_GemsAmount, content.gems);

                isItemAvailable = true;
            }
        }
        m_StarterPack.m_Holder.SetActive(isItemAvailable);
        return isItemAvailable;
    }

    /// <summary>
    /// Every jetski entry that has both a holder and a price label is hidden first, then shown
    /// again under the same conditions as the starter pack. Entries missing either reference are
    /// left as they are. Example: two offered packs show the holder and the spacer, one shows only
    /// the holder, and none hides both.
    /// </summary>
    bool RefreshJetskiPacksAvailability()
    {
        int activePacks = 0;
        for (int i = 0; i < m_JetskiPacks.m_Packs.Length; ++i)
        {
            cJetskiPack jetski = m_JetskiPacks.m_Packs[i];
            if (jetski.m_Holder != null && jetski.m_Price != null)
            {
                jetski.m_Holder.SetActive(false);
                if (Main.SaveDataPlayer.HasPackBeenPurchased(jetski.m_IDStem) == false && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SELECT_NEW_JETSKI) && Main.IAPHelper.GetUnresolvedPurchase(jetski.m_IDStem) == null)
                {
                    string price = Main.IAPHelper.SearchForPrice(jetski.m_IDStem);
                    Dictionary<string, object> pack = Main.IAPHelper.SearchForIAPuPack(jetski.m_IDStem);
                    cPackValue.sContent content;
                    if (price != null && pack != null && cPackValue.TryGetContent(pack, out content))
                    {
                        ++activePacks;
                        jetski.m_Holder.SetActive(true);
                        jetski.m_Price.SetText(price);
                    }
                }
            }
        }
        // Activate/deactivate spacer between 2 packs if there are 2 packs available.
        m_JetskiPacks.m_Holder.SetActive(activePacks > 0);
        m_JetskiPacks.m_Spacer.SetActive(activePacks > 1);
        if (activePacks > 0)
        {
            LayoutRebuilder.MarkLayoutForRebuild(m_JetskiPacks.m_Holder.transform as RectTransform);
        }
        return activePacks > 0;
    }

    /// <summary>
    /// Gem packs have no purchase or FTUE checks. Each one shows whenever both its price and its
    /// gem amount are known.
    /// </summary>
    bool RefreshGemPackAvailability()
    {
        bool isItemAvailable = false;
        int gemPackAmount = Main.ShopScreen.m_GemPacks.Length;
        for (int i = 0; i < gemPackAmount; ++i)
        {
            cGemPack gemPackData = m_GemPacks[i];
            string price = SearchForGemPackPrice(i);
            int? gemAmount = SearchForGemPackAmount(i);
            bool hasData = price != null && gemAmount.HasValue;
            if (hasData)
            {
                gemPackData.m_Price.SetText(price);
                cGlobalData.SetFormattedNumber(gemPackData.m_Amount, gemAmount.Value);
                isItemAvailable = true;
            }
            gemPackData.m_Holder.SetActive(hasData);
        }

        // The layout rebuild is requested only when at least one gem pack is shown.
        if (isItemAvailable)
        {
            LayoutRebuilder.MarkLayoutForRebuild(m_GemPacksHolder.transform as RectTransform);
        }
        m_GemPacksHolder.SetActive(isItemAvailable);

        return isItemAvailable;
    }

    /// <summary>
    /// Shared handler for all three IAPHelper events. The work is deferred to Update so that a
    /// burst of events triggers only one refresh.
    /// </summary>
    void SetRefreshRequired()
    {
        m_bRefreshRequired = true;
    }
}
