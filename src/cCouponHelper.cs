/*
 * Handles coupon codes: decides whether entry is offered, sends a code to VALVATOR for redemption
 * while a conversion page is shown, and keeps verified reward payloads in a queue that survives
 * restarts. StartConversion stores the code and opens the page.
 * OnCouponConversionTransitionInComplete sends the code, or swaps to the connection page when
 * offline. OnResponse ends the wait and enqueues any verified JSON reward, and
 * UpdateCouponConversionScreen closes the page once no reply is awaited. On every change the queue
 * is written to PlayerPrefs as XOR-masked, Base64-encoded UTF-8 text, and the constructor reads it
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

public class cCouponHelper
{

    public const int RESPONSE_CODE_200 = 200;
    public const int RESPONSE_CODE_400 = 400;
    public const int RESPONSE_CODE_404 = 404;

    /// <summary>
    /// Repeating XOR key for the saved queue: byte i uses MASK[i % MASK.Length], so index 17 wraps
    /// back to the first entry, and applying the mask twice restores the bytes.
    /// </summary>
    static byte[] MASK = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11 };

    /// <summary>
    /// Code entered but not yet sent; an offline attempt keeps it here.
    /// </summary>
    string m_CodeToConvert;
    /// <summary>
    /// Code sent and awaiting OnResponse; the conversion page stays open while this is non-null.
    /// </summary>
    string m_CodeAnticipatingConversion;

    Queue<string> m_RewardQueue = new Queue<string>();

    public cCouponHelper()
    {
        // A missing or empty value leaves the queue empty; otherwise the steps of save are undone
        // in reverse order.
        string savedQueue = PlayerPrefs.GetString("com.elnerex.cph.q", null);
        if (!string.IsNullOrEmpty(savedQueue))
        {
            byte[] bytes = System.Convert.FromBase64String(savedQueue);
            for (int i = 0, m = 0; i < bytes.Length; ++i, ++m)
            {
                if (m == MASK.Length) m = 0;
                bytes[i] ^= MASK[m];
            }
            string queueString = System.Text.Encoding.UTF8.GetString(bytes);
            string[] entries = VALVATORValueConversion.deserializeAsStringArray(queueString);
            if (entries != null)
            {
                foreach (string reward in entries)
                {
                    m_RewardQueue.Enqueue(reward);
                }
            }
        }
    }

    /// <summary>
    /// Whether we can display the option for entering a coupon code
    /// </summary>
    public bool CouponEntryAvailable
    {
        get
        {
            if (!Main.SDKManager.BackendConfigurationReady)
            {
                return false;
            }

            object configValue;
            // A missing remote config key hides coupon entry.
            if (!Main.SDKManager.ApplicationConfig.TryGetValue("rCE", out configValue))
            {
                return false;
            }

            // Entry also needs the SELECT_NEW_JETSKI tutorial finished and the Simplified Chinese
            // localization active.
            bool enabled = ((bool)configValue);
            return enabled && Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.SELECT_NEW_JETSKI) && I2.Loc.LocalizationManager.CurrentLanguage == "Chinese (Simplified)";
        }
    }

    public void StartConversion(string code)
    {
        m_CodeToConvert = code;
        Main.UIManager.ShowPage(cPage.ePage.COUPON_CONVERSION_SCREEN);
    }

    public void OnCouponConversionTransitionInComplete()
    {
        string hold = m_CodeToConvert;
        // When offline, the conversion page is swapped for the connection page and the code stays
        // in m_CodeToConvert.
        if (VALVATOR.isOnline())
        {
            m_CodeToConvert = null;
            m_CodeAnticipatingConversion = hold;
            VALVATOR.redeemCoupon(hold, "YOUR_COUPON_APP_ID");
        }
        else
        {
            Main.UIManager.HidePage(cPage.ePage.COUPON_CONVERSION_SCREEN);
            Main.UIManager.ShowPage(cPage.ePage.INTERNET_CONNECTION_SCREEN);
        }
    }

    public bool UpdateCouponConversionScreen()
    {
        if (Main.UIManager.IsPageActive(cPage.ePage.COUPON_CONVERSION_SCREEN))
        {
            // Closes the page once the reply has come back, waiting out any running transition;
            // returns true on every frame the page is active.
            if (m_CodeAnticipatingConversion == null && !Main.UIManager.IsTransitioning())
            {
                Main.UIManager.HidePage(cPage.ePage.COUPON_CONVERSION_SCREEN);
            }

            return true;
        }

        return false;
    }

    public string GetFirstQueuedReward()
    {
        if (m_RewardQueue.Count > 0)
        {
            return m_RewardQueue.Peek();
        }

        return null;
    }

    /// <summary>
    /// Dequeue throws on an empty queue, so check GetFirstQueuedReward first. The removal is saved
    /// to PlayerPrefs and then to local and cloud save data.
    /// </summary>
    public void ConsumeFirstQueuedReward()
    {
        m_RewardQueue.Dequeue();
        save();
        Main.SaveDataPlayer.LocalAndCloudSave();
    }

    public void OnResponse(VALVATOR.CouponVerificationStatus status, string payload)
    {
        // Cleared for every status, so the conversion page closes even when verification fails.
        m_CodeAnticipatingConversion = null;
        if (status != VALVATOR.CouponVerificationStatus.VERIFIED) return;
        if (string.IsNullOrEmpty(payload))
        {
            Debug.LogError("[Coupon] There payload string is null or empty! Will get ignored...");
            return;
        }
        var rewardDictionary = MiniJSON.Json.Deserialize(payload) as Dictionary<string, object>;
        if (rewardDictionary == null)
        {
            Debug.LogError("[Coupon] Unable to parse payload json! Payload: " + payload);
            return;
        }

        // convert the dictionary back to pure json and append to coupon queue
        string rewardJson = MiniJSON.Json.Serialize(rewardDictionary);
        m_RewardQueue.Enqueue(rewardJson);
        save();
    }

    private void save()
    {
        string qs = VALVATORValueConversion.serializeStringArray(m_RewardQueue.ToArray());
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(qs);
        for (int i = 0, m = 0; i < bytes.Length; ++i, ++m)
        {
            if (m == MASK.Length) m = 0;
            bytes[i] ^= MASK[m];
        }
        string c = System.Convert.ToBase64String(bytes);
        
        PlayerPrefs.SetString("com.elnerex.cph.q", c);
    }
    
}
