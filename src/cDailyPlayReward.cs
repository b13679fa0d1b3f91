/*
 * Shows one day's tile in the daily reward strip whenever it is enabled. It looks up that day's
 * reward and compares the day with the player's saved day counter to mark the tile as taken or
 * current. It then picks the coin or gem text and sprite from the screen registered on the daily
 * play manager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class cDailyPlayReward : MonoBehaviour 
{
    public int                      m_Day;

    public TextMeshProUGUI          m_DayText;
    public TextMeshProUGUI          m_CoinsAmountText;
    public TextMeshProUGUI          m_GemsAmountText;
    public Image                    m_RewardImage;
    public GameObject               m_Tick;
    public GameObject               m_PfxGlow;

    private void OnEnable()
    {
        cDailyPlayManager.sReward rewardData = Main.DailyPlayManager.GetDailyPlayReward(m_Day);
        int currentDay = Main.SaveDataPlayer.GetDailyPlayDay();
        // Days count from zero and the saved day is the next one to collect, so with a saved day
        // of 3 the tiles for days 0 to 2 show a tick and the day 3 tile glows.
        bool rewardTaken = currentDay > m_Day;

        if (m_Tick != null)
        {
            m_Tick.SetActive(rewardTaken);
        }

        if (m_GemsAmountText != null)
        {
            bool isGemsReward = rewardData.type == cDailyPlayManager.eRewardType.GEMS;
            if (isGemsReward)
            {
                m_GemsAmountText.SetText("{0}", rewardData.amount);
                m_GemsAmountText.gameObject.SetActive(!rewardTaken);
            }
            m_GemsAmountText.gameObject.SetActive(!rewardTaken && isGemsReward);
        }
        
        if(m_CoinsAmountText != null)
        {
            bool isCoinsReward = rewardData.type == cDailyPlayManager.eRewardType.COINS;
            if (isCoinsReward)
            {
                m_CoinsAmountText.SetText("{0}", rewardData.amount);
                m_CoinsAmountText.gameObject.SetActive(!rewardTaken);
            }
            m_CoinsAmountText.gameObject.SetActive(!rewardTaken && isCoinsReward);
        }

        if(m_RewardImage != null)
        {
            m_RewardImage.gameObject.SetActive(!rewardTaken);
        }

        m_PfxGlow.SetActive(currentDay == m_Day);
        if(rewardData.type == cDailyPlayManager.eRewardType.COINS)
        {
            // The sprites come from the cDailyPlayScreen instance, which sets itself on the
            // manager in Awake, so that screen must have awoken before this tile is enabled.
            m_RewardImage.sprite = Main.DailyPlayManager.m_DailyPlayScreen.m_CoinsSprite;
        }
        else if(rewardData.type == cDailyPlayManager.eRewardType.GEMS)
        {
            m_RewardImage.sprite = Main.DailyPlayManager.m_DailyPlayScreen.m_GemSprite;
        }
        
        m_DayText.SetText(string.Format(I2.Loc.ScriptLocalization.UI.Day, m_Day + 1));
    }
}
