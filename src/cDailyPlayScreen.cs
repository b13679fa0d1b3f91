/*
 * Runs the daily bonus screen. Each frame it shows a countdown to local midnight, and
 * StartCollectAnimation pays the current day's coin or gem reward, advances and saves the day
 * counter, then plays the collect animation. A collection timer of ninety percent of the clip
 * length links the two: it blocks repeat collection while running and lets Update refresh the
 * wallet text once it expires.
 */
using System;
using UnityEngine;
using TMPro;

public class cDailyPlayScreen : MonoBehaviour
{
    public GameObject               m_CoinsHolder;
    public GameObject               m_GemsHolder;
    public GameObject               m_ChestHolder;

    public TextMeshProUGUI          m_CoinsBonusAmountText;
    public TextMeshProUGUI          m_GemsBonusAmountText;
    public TextMeshProUGUI          m_TimerText;
    public Sprite                   m_CoinsSprite;
    public Sprite                   m_GemSprite;
    public Animation                m_CollectAnimation;

    private sTimer                  m_Timer;
    private bool m_bCurrencyRefreshed           = true;
    private float m_fCollectionTimer            = 0f;
    public bool m_bRewardCollected              = false;

    private void Awake()
    {
        Main.DailyPlayManager.m_DailyPlayScreen = this;
    }

    private void OnEnable()
    {
        // Clearing the timer on enable lets a fresh collect go through, since
        // StartCollectAnimation returns early while the timer is above zero.
        m_bCurrencyRefreshed = true;
        m_fCollectionTimer = 0f;
    }

    private void OnDisable()
    {
        m_CollectAnimation.enabled = false;
    }

    private void Update()
    {
        // update timer
        if (!m_Timer.IsActive())
        {
            // While the timer is not running, it is given the seconds until midnight, and the
            // formatted time has its spaces removed before going into the localized text.
            m_Timer.SetTimeLeft((float)GetTimeLeft());
        }
        string _timeString = cGlobalData.GetFormattedTime(m_Timer.TimeLeftSeconds, Enums.eTimeFormat.HOURS_AND_MINUTES_AND_SECONDS);
        _timeString = _timeString.Replace(" ", string.Empty);
        m_TimerText.SetText(string.Format(I2.Loc.ScriptLocalization.UI.NextBonus, _timeString));

        // refresh wallet when animation is over
        if (!m_bCurrencyRefreshed)
        {
            m_fCollectionTimer -= Time.deltaTime;
            if(m_fCollectionTimer < 0f)
            {
                m_bCurrencyRefreshed = true;
                Main.UIManager.RefreshText(cTextUpdater.eText.OVERALL_COINS);
                Main.UIManager.RefreshText(cTextUpdater.eText.OVERALL_GEMS);
            }
        }
    }

    private double GetTimeLeft()
    {
        DateTime now = DateTime.Now;
        // Adding a day and subtracting now gives about 24 hours, and taking away the time of day
        // leaves the time to midnight, so at 18:00 the result is 6 hours, or 21600 seconds.
        TimeSpan midnight = now.AddDays(1) - DateTime.Now;
        TimeSpan timeLeft = midnight.Subtract(DateTime.Now.TimeOfDay);
        return timeLeft.TotalSeconds;
    }

    public void StartCollectAnimation()
    {
        if (m_fCollectionTimer > 0f) return;

        // The day counter is read before it is advanced below, so the reward paid matches the tile
        // that was glowing.
        int currentDay = Main.SaveDataPlayer.GetDailyPlayDay();
        cDailyPlayManager.sReward rewardData = Main.DailyPlayManager.GetDailyPlayReward(currentDay);
        string day = "Day-" + (currentDay + 1);
        bool isCoinsReward = rewardData.type == cDailyPlayManager.eRewardType.COINS;
        bool isGemsReward = rewardData.type == cDailyPlayManager.eRewardType.GEMS;
        bool isChestReward = rewardData.type == cDailyPlayManager.eRewardType.CHEST;

        if (isCoinsReward)
        {
            Main.SaveDataPlayer.Coins += rewardData.amount;
            m_CoinsBonusAmountText.SetText("{0}", rewardData.amount);
            
            VALVATOR.addEvent("daily-reward", "gc", "coins", day, rewardData.amount, Main.SaveDataPlayer.Coins);
        }
        else if (isGemsReward)
        {
            Main.SaveDataPlayer.Gems += rewardData.amount;
            m_GemsBonusAmountText.SetText("{0}", rewardData.amount);

            VALVATOR.addEvent("reward", "gc", "gems", day, rewardData.amount, Main.SaveDataPlayer.Gems);
        }

        m_CoinsHolder.SetActive(isCoinsReward);
        m_GemsHolder.SetActive(isGemsReward);
        m_ChestHolder.SetActive(isChestReward);

        DateTime exactTimeGet = new DateTime();
        // Starting from the zero DateTime, dt's ticks equal only the remaining duration rather
        // than a calendar moment.
        DateTime dt =  exactTimeGet.AddSeconds(GetTimeLeft());
        m_Timer = new sTimer(dt.ToBinary());
        m_bCurrencyRefreshed = true;
        m_bRewardCollected = false;

        // increment day, set new date
        if (!isChestReward)
        {
            // Chest rewards add no currency and leave the day counter and collected flag
            // untouched; only coin and gem rewards move to the next day and save.
            Main.SaveDataPlayer.SetNextDailyPlayDate();
            Main.SaveDataPlayer.SetDailyPlayDay(Main.SaveDataPlayer.GetDailyPlayDay() + 1);
            Main.SaveDataManager.SaveGame();
            
            m_bRewardCollected = true;
        }

        m_bCurrencyRefreshed = false;
        // Update refreshes the wallet text when this countdown drops below zero, slightly before
        // the clip ends.
        m_fCollectionTimer = m_CollectAnimation.clip.length * 0.9f;
        m_CollectAnimation.enabled = true;
        m_CollectAnimation.Play();
        
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.RESULTS_FIRST);
    }
}
