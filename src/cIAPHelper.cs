/*
 * Tracks store products and IAPu pack definitions and turns successful purchases into granted
 * content. Start attaches a PrilaNia.cPurchaseMonitor to the SDK manager's object and hooks its
 * billing, state-change, success and restore events; Stop destroys that component. A completed
 * purchase flows through OnPurchaseSuccess into TryPurchaseResolution, which grants gem packs via
 * cPackValue or checks saved pack ownership, consumes resolved consumables and parks the rest in
 * m_UnresolvedPurchases. That list is retried when Start runs or SetIAPuPacks loads new
 * definitions, and the pack and character helpers consume matches from it later. The
 * purchase-starting page stays open while a purchase or restore is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class cIAPHelper
{
    /// <summary>
    /// Raised only when the billing callback delivers a product list that differs from the stored
    /// one.
    /// </summary>
    public System.Action OnAvailableProductsChanged = () => {};

    /// <summary>
    /// Empty until the first differing billing callback; returns the stored array itself rather
    /// than a copy.
    /// </summary>
    public string[] AvailableProducts
    {
        get { return m_AvailableProducts; }
    }

    /// <summary>
    /// Invoked at the end of every SetIAPuPacks call, even when the new data is empty.
    /// </summary>
    public System.Action OnIAPuPacksUpdate = () => { };

    /// <summary>
    /// Invoked after the player-has-purchased setting is stored and before the purchase is
    /// resolved.
    /// </summary>
    public System.Action OnAnyPurchaseSuccess = () => { };

    /// <summary>
    /// Returns null when no pack matches the stem or the matched pack ID is not among the available
    /// store products; otherwise the store price with characters the font lacks removed.
    /// </summary>
    public string SearchForPrice(string idStem)
    {
        var productID = this.SearchForProductID(idStem);
        if (productID == null)
            return null;

        return Main.PlayerSettings.RemoveMissingFontCharacters(VALVATOR.getPrice(productID));
    }

    /// <summary>
    /// Finds the first pack whose ID matches the stem, then confirms it by exact equality against
    /// the store's products. Example: stem "pack1" matching pack "pack1.v2" returns "pack1.v2" only
    /// if billing listed it.
    /// </summary>
    public string SearchForProductID(string idStem)
    {
        var iapID = SearchForMatchingIAPuPackID(idStem);
        if (iapID != null)
        {
            for (int iIAP = 0; iIAP < m_AvailableProducts.Length; iIAP++)
            {
                string productId = m_AvailableProducts[iIAP];
                if (productId == iapID)
                {
                    return productId;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the first "gems" item of the first matching pack; the unboxing cast needs the amount
    /// stored as a long. Null when no pack matches or it has no gems item.
    /// </summary>
    public int? SearchForGemAmount(string idStem)
    {
        var iapuPack = this.SearchForIAPuPack(idStem);
        if (iapuPack != null)
        {
            var items = iapuPack["items"] as List<object>;
            for (int i = 0; i < items.Count; ++i)
            {
                var item = items[i] as Dictionary<string, object>;
                var itemName = item["name"] as string;

                if ("gems" == itemName)
                {
                    var gems = (long)item["amount"];
                    return (int)gems;
                }
            }
        }


        return null;
    }

    /// <summary>
    /// Linear scan in definition order, so when two packs share a stem the earlier one wins.
    /// </summary>
    public string SearchForMatchingIAPuPackID(string idStem)
    {
        for (int i = 0; i < m_IAPuPacks.Count; ++i)
        {
            var item = m_IAPuPacks[i];
            if (ProductMatches(item["id"] as string, idStem))
            {
                return item["id"] as string;
            }
        }

        return null;
    }

    /// <summary>
    /// Same matching order as SearchForMatchingIAPuPackID, but returns the whole definition
    /// dictionary.
    /// </summary>
    public Dictionary<string, object> SearchForIAPuPack(string idStem)
    {
        for (int i = 0; i < m_IAPuPacks.Count; ++i)
        {
            var item = m_IAPuPacks[i];
            if (ProductMatches(item["id"] as string, idStem))
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches the stem as an exact prefix followed by the end of the ID, '.' or '_'. Example with
    /// stem "pack1": "pack1", "pack1.a" and "pack1_b" match, "pack10" does not.
    /// </summary>
    public static bool ProductMatches(string productID, string idStem)
    {
        if (productID.StartsWith(idStem))
        {
            var suffix = productID.Substring(idStem.Length);
            if (suffix == string.Empty || suffix.StartsWith(".") || suffix.StartsWith("_"))
            {
                return true;
            }
        }
        return false;
    }

    public void Start()
    {
        // Each call adds a new monitor component; Stop removes the first one found through
        // GetComponent.
        PrilaNia.cPurchaseMonitor purchaseMonitor = Main.SDKManager.gameObject.AddComponent (typeof(PrilaNia.cPurchaseMonitor)) as PrilaNia.cPurchaseMonitor;
        purchaseMonitor.onBillingBecomesAvailable += (string[] iapList) =>
        {
            // Lists are compared element by element in order, so the same IDs in a different order
            // count as a change.
            bool arraysDiffer = false;
            if (m_AvailableProducts.Length != iapList.Length)
            {
                arraysDiffer = true;
            }
            else
            {
                for (int i = 0; i < iapList.Length; ++i)
                {
                    if (iapList[i] != m_AvailableProducts[i])
                    {
                        arraysDiffer = true;
                        break;
                    }
                }
            }

            if (arraysDiffer)
            {
                m_AvailableProducts = iapList;

                this.OnAvailableProductsChanged.Invoke();
            }
        };

        purchaseMonitor.onPurchaseStateChange += (string productIDIfKnown) =>
        {
            // A null or empty product ID ends any anticipation; otherwise only a matching ID
            // clears it, which lets UpdatePurchaseStartingScreen close the page.
            if (string.IsNullOrEmpty(productIDIfKnown) || m_ProductIDAnticipatingStateChange == productIDIfKnown)
            {
                m_ProductIDAnticipatingStateChange = null;
            }
        };

        purchaseMonitor.onPurchaseSucceeded += this.OnPurchaseSuccess;


        purchaseMonitor.onPurchasesRestored += (int? count) =>
        {
            // We no longer care what was restored; if the item is non-consumable, our onPurchaseSuccess response will
            // take care of granting the user the required content
            m_WaitingOnPurchaseRestore = false;
        };

        // The flag persists across Stop and Start, so the billing check is requested once per
        // helper instance.
        if (!m_CheckBillingCalled)
        {
            VALVATOR.checkBillingSupported(cInAppPurchaseIDList.Items);

            m_CheckBillingCalled = true;
        }

        // Earlier unresolved purchases are retried; the list is swapped out first because
        // TryPurchaseResolution appends failures back onto m_UnresolvedPurchases.
        if (m_UnresolvedPurchases.Count > 0)
        {
            var list = m_UnresolvedPurchases;
            m_UnresolvedPurchases = new List<string>();

            this.TryPurchaseResolution(list);
        }
    }

    public void Stop()
    {
        var purchaseMonitor = Main.SDKManager.gameObject.GetComponent<PrilaNia.cPurchaseMonitor>();
        MonoBehaviour.Destroy(purchaseMonitor);
    }

    /// <summary>
    /// Calls the store directly, bypassing the purchase-starting page and the anticipation state.
    /// </summary>
    public void StartPurchasing(string productID)
    {
        VALVATOR.startPurchasing(productID);
    }
    /// <summary>
    /// A null m_ProductToPurchase is what OnPurchaseStartingTransitionInComplete reads as a restore
    /// request.
    /// </summary>
    public void StartRestoringPurchases()
    {
        m_ProductToPurchase = null;
        Main.UIManager.ShowPage(cPage.ePage.PURCHASE_STARTING_SCREEN);
    }

    /// <summary>
    /// Runs once the purchase-starting page has finished transitioning in.
    /// </summary>
    public void OnPurchaseStartingTransitionInComplete()
    {
        // If no product to purchase, this must be a restore
        if (m_ProductToPurchase == null)
        {
            m_WaitingOnPurchaseRestore = true;
            VALVATOR.restorePurchases();
        }
        else
        {
            var productID = m_ProductToPurchase;

            // Cleared before the store call so a later transition with no product set is treated
            // as a restore; the ID moves to the anticipation field, which keeps the page open
            // until a state change arrives.
            m_ProductToPurchase = null;

            m_ProductIDAnticipatingStateChange = productID;

            VALVATOR.startPurchasing(productID);
        }
    }

    /// <summary>
    /// Returns true whenever the page is active, whether or not it was hidden on this call.
    /// </summary>
    public bool UpdatePurchaseStartingScreen()
    {
        // End early if the purchase starting screen is not open
        if (Main.UIManager.IsPageActive(cPage.ePage.PURCHASE_STARTING_SCREEN) == false)
            return false;

        // Close the screen when anticipation has been cancelled
        bool waitingOnPurchase = (m_ProductIDAnticipatingStateChange != null);
        // The page is hidden only when no purchase is anticipated, no restore is pending and no UI
        // transition is running.
        if (waitingOnPurchase || m_WaitingOnPurchaseRestore || Main.UIManager.IsTransitioning())
        {
            // Still waiting on a billing response or transitioning, so don't close
        }
        else
        {
            // Finish with the page
            Main.UIManager.HidePage(cPage.ePage.PURCHASE_STARTING_SCREEN);
        }
        return true;
    }

    /// <summary>
    /// Replaces all pack definitions; a null or empty string leaves the list empty. The JSON must
    /// be an array of objects, since each element is cast to a dictionary.
    /// </summary>
    public void SetIAPuPacks(string serialized)
    {
        m_IAPuPacks.Clear();

        if (!string.IsNullOrEmpty(serialized))
        {
            var packs = MiniJSON.Json.Deserialize(serialized) as List<object>;
            foreach (Dictionary<string, object> pack in packs)
            {
                m_IAPuPacks.Add(pack);
            }
        }

        // If there were purchases pending an iapuPack definition, process them now
        if (m_UnresolvedPurchases.Count > 0)
        {
            // Gem pack resolution needs these definitions, so parked purchases are retried;
            // swapping the list keeps this retry from re-reading IDs it appends.
            var list = m_UnresolvedPurchases;
            m_UnresolvedPurchases = new List<string>();

            this.TryPurchaseResolution(list);
        }

        this.OnIAPuPacksUpdate.Invoke();
    }

    /// <summary>
    /// True if any shop pack stem not yet recorded as purchased has a matching parked purchase.
    /// </summary>
    public bool HasAnyUnresolvedPackPurchases()
    {
        for (int iPack = 0; iPack < Main.ShopScreen.m_PackIDStems.Count; ++iPack)
        {
            if (!Main.SaveDataPlayer.HasPackBeenPurchased(Main.ShopScreen.m_PackIDStems[iPack]))
            {
                string unresolved = this.GetUnresolvedPurchase(Main.ShopScreen.m_PackIDStems[iPack]);
                if (unresolved != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects at most one parked ID per unpurchased stem, the first match in list order.
    /// </summary>
    public List<string> GetUnresolvedPackPurchases()
    {
        List<string> purchaseIDS = new List<string>();
        for (int iPack = 0; iPack < Main.ShopScreen.m_PackIDStems.Count; ++iPack)
        {
            if (!Main.SaveDataPlayer.HasPackBeenPurchased(Main.ShopScreen.m_PackIDStems[iPack]))
            {
                string unresolved = this.GetUnresolvedPurchase(Main.ShopScreen.m_PackIDStems[iPack]);
                if (unresolved != null)
                {
                    purchaseIDS.Add(unresolved);
                }
            }
        }
        return purchaseIDS;
    }

    /// <summary>
    /// Records each parked pack purchase as owned, removes and consumes it, then saves once after
    /// the loop.
    /// </summary>
    public void ConsumePackPurchase()
    {
        var purchaseIDs = GetUnresolvedPackPurchases();
        for (int i = 0; i < purchaseIDs.Count; ++i)
        {
            Main.SaveDataPlayer.PackHasBeenPurcahsed(purchaseIDs[i]);
            this.ConsumeUnresolvedPurchase(purchaseIDs[i]);
        }

        Main.SaveDataPlayer.LocalAndCloudSave();

    }

    /// <summary>
    /// Same check as for packs but over the character manager's purchase stems; ownership is still
    /// read through HasPackBeenPurchased.
    /// </summary>
    public bool HasAnyUnresolvedCharacterPurchases()
    {
        for (int iChar = 0; iChar < Main.CharacterManager.m_PurchaseIDStems.Count; ++iChar)
        {
            if (!Main.SaveDataPlayer.HasPackBeenPurchased(Main.CharacterManager.m_PurchaseIDStems[iChar]))
            {
                string unresolved = this.GetUnresolvedPurchase(Main.CharacterManager.m_PurchaseIDStems[iChar]);
                if (unresolved != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public List<string> GetUnresolvedCharacterPurchases()
    {
        List<string> purchaseIDS = new List<string>();
        for (int iChar = 0; iChar < Main.CharacterManager.m_PurchaseIDStems.Count; ++iChar)
        {
            if (!Main.SaveDataPlayer.HasPackBeenPurchased(Main.CharacterManager.m_PurchaseIDStems[iChar]))
            {
                string unresolved = this.GetUnresolvedPurchase(Main.CharacterManager.m_PurchaseIDStems[iChar]);
                if (unresolved != null)
                {
                    purchaseIDS.Add(unresolved);
                }
            }
        }
        return purchaseIDS;
    }

    /// <summary>
    /// Mirrors ConsumePackPurchase for the character purchase stems.
    /// </summary>
    public void ConsumeCharacterPurchase()
    {
        var purchaseIDs = GetUnresolvedCharacterPurchases();
        for (int i = 0; i < purchaseIDs.Count; ++i)
        {
            Main.SaveDataPlayer.PackHasBeenPurcahsed(purchaseIDs[i]);
            this.ConsumeUnresolvedPurchase(purchaseIDs[i]);
        }

        Main.SaveDataPlayer.LocalAndCloudSave();

    }

    /// <summary>
    /// Returns the first parked ID matching the stem, or null.
    /// </summary>
    public string GetUnresolvedPurchase(string idStem)
    {
        var iCount = m_UnresolvedPurchases.Count;

        if (iCount > 0)
        {
            for (int i = 0; i < iCount; ++i)
            {
                if (ProductMatches(m_UnresolvedPurchases[i], idStem))
                {
                    return m_UnresolvedPurchases[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Store consumption happens only when the ID was actually parked, so an ID not in the list
    /// does nothing.
    /// </summary>
    public void ConsumeUnresolvedPurchase(string productID)
    {
        if (m_UnresolvedPurchases.Remove(productID))
        {
            if (VALVATOR.isConsumable(productID))
            {
                VALVATOR.consume(productID);
            }
        }
    }

    /// <summary>
    /// The purchased flag and OnAnyPurchaseSuccess happen before resolution, so they occur even
    /// when the purchase ends up parked.
    /// </summary>
    void OnPurchaseSuccess(string productID)
    {
        // We no longer care about what is restored; we want to give content to the player upon successful purchase.
        Main.SaveDataPlayer.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_PURCHASED, true);
        this.OnAnyPurchaseSuccess.Invoke();

        var list = new List<string>();
        list.Add(productID);
        TryPurchaseResolution(list);
    }

    /// <summary>
    /// Each ID is checked first against gem packs, then against pack stems; success from either
    /// leads to consuming consumables, while failures are appended to m_UnresolvedPurchases. A
    /// pack-stem match succeeds only once save data already marks that pack purchased. Example:
    /// before definitions load, a gem purchase fails, is parked, and is granted when SetIAPuPacks
    /// retries it.
    /// </summary>
    void TryPurchaseResolution(List<string> idList)
    {
        int count = idList.Count;
        for (int iPurchase = 0; iPurchase < count; ++iPurchase)
        {
            bool success = false;

            var productID = idList[iPurchase];
            int shopScreenPackCount = Main.ShopScreen.m_GemPacks.Length;
            for (int iPack = 0; iPack < shopScreenPackCount; ++iPack)
            {
                var idStem = Main.ShopScreen.m_GemPacks[iPack].m_IDStem;

                if (ProductMatches(productID, idStem))
                {
                    success |= TryResolveGemPackPurchase(productID, idStem);
                    break;
                }
            }

            shopScreenPackCount = Main.ShopScreen.m_PackIDStems.Count;
            for (int iPack = 0; iPack < shopScreenPackCount; ++iPack)
            {
                var idStem = Main.ShopScreen.m_PackIDStems[iPack];

                if (ProductMatches(productID, idStem))
                {
                    success |= Main.SaveDataPlayer.HasPackBeenPurchased(productID);
                    break;
                }
            }

            if (success)
            {
                if (VALVATOR.isConsumable(productID))
                {
                    VALVATOR.consume(productID);
                }
            }
            else
            {
                m_UnresolvedPurchases.Add(productID);
            }
        }
    }

    /// <summary>
    /// Looks the definition up by stem and grants its content; returns false without granting when
    /// no definition exists or its contents cannot be parsed.
    /// </summary>
    bool TryResolveGemPackPurchase(string productId, string idStem)
    {
        cPackValue.sContent content;

        var iapu = this.SearchForIAPuPack(idStem);
        if (iapu != null && cPackValue.TryGetContent(iapu, out content))
        {
            // The pre-save callback adds the purchased gems to UnconfirmedGems before saving, so
            // the displayed total excludes them until the confirmation flow handles them.
            cPackValue.GiveContentDueToIAP(ref content, productId, () => 
            {
                if (content.gems > 0)
                {
                    Main.SaveDataPlayer.UnconfirmedGems += content.gems;
                }
            });

            if (content.gems > 0)
            {
                // The confirmation screen is requested only when gems were granted.
                Main.GameManager.TryShowGemPurchaseConfirmationScreen(false);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Guards the one-time billing check in Start.
    /// </summary>
    bool							m_CheckBillingCalled;
    string[]						m_AvailableProducts = new string[0];
    List<Dictionary<string, object>> m_IAPuPacks = new List<Dictionary<string, object>>();
    string                          m_ProductToPurchase;
    /// <summary>
    /// Non-null while a started purchase awaits a state change, which keeps the purchase-starting
    /// page open.
    /// </summary>
    string							m_ProductIDAnticipatingStateChange;
    /// <summary>
    /// True from a restore request until onPurchasesRestored fires.
    /// </summary>
    bool							m_WaitingOnPurchaseRestore;
    /// <summary>
    /// Purchase IDs not yet granted or confirmed; Add does not check for duplicates, so an ID
    /// parked twice appears twice.
    /// </summary>
    List<string>					m_UnresolvedPurchases = new List<string>();
}
