using System;
using UnityEngine;

public class cChestRewardScreen : MonoBehaviour, IAwake
{
    /// <summary>
    /// Hashed once per instance so SetTrigger compares an int rather than hashing the string on
    /// every upgrade.
    /// </summary>
    private Int32 m_nUpgradeTrigger = Animator.StringToHash("ChestUpgraded");
    
    private const cAdvertsManager.VideoRewardItem CHEST_UPGRADE_VIDEO = cAdvertsManager.VideoRewardItem.CHEST_UPGRADE;

    public GameObject                               m_UpgradeButton;
    public Transform                                m_ChestHolder;
    public Transform                                m_UpgradedChestHolder;
    public Animator                                 m_UpgradeAnimator;

    private Enums.eChestType                        m_ChestQuality;
    private Int32                                   m_nChestQualityLevel;
    private cChestInstance                          m_ChestInstance;
    private cChestInstance                          m_UpgradedChestInstance;

    private Boolean                                 m_bConditionsMetForUpgrade;

    public GameObject                               m_Common_Text;
    public GameObject                               m_Rare_Text;
    public GameObject                               m_Epic_Text;
    public GameObject                               m_Legendary_Text;
    public GameObject                               m_UpgradedRare_Text;
    public GameObject                               m_UpgradedEpic_Text;
    public GameObject                               m_UpgradedLegendary_Text;
    public GameObject                               m_Common_Rare_Background;
    public GameObject                               m_Epic_Background;
    public GameObject                               m_Legendary_Background;

    public void OnAwake()
    {
        // initialise screen
        Main.ChestRewardScreen = this;

        // we are now fully initialised
        Main.ClassInitialised(this);
    }

    private void OnEnable()
    {
        // The first two competitive FTUE races never offer the upgrade; every other race does,
        // provided a video is ready.
        if (Main.ResultsScreen.m_LastCompletedRaceFTUE == Enums.eFTUETypes.COMPETITIVE_RACING_01)
        {
            m_bConditionsMetForUpgrade = false;
        }
        else if (Main.ResultsScreen.m_LastCompletedRaceFTUE == Enums.eFTUETypes.COMPETITIVE_RACING_02)
        {
            m_bConditionsMetForUpgrade = false;
        }
        else
        {
            m_bConditionsMetForUpgrade = true;
        }

        // get chest that is awarded
        m_ChestQuality = Main.RaceManager.m_AwardedChestType;

        //Need race 1 for controls FTUE and then rubber band doesnt trigger for race 2.
        if (m_bConditionsMetForUpgrade == false)
        {
            // Only hides the button here; when upgrades are allowed, Update shows or hides it each
            // frame by video readiness.
            m_UpgradeButton.SetActive(false);
        }

        // add chest to scene
        UpdateChest();

        // remove upgraded chest from scene
        Main.MetagameManager.ReturnChestToPool(m_UpgradedChestInstance, false);
        // Cleared after returning to the pool so GetChestHolderRotation and
        // PassThroughChestInstance fall back to the original chest.
        m_UpgradedChestInstance = null;

        // turn relevant background text on
        switch (m_ChestQuality)
        {
            // common
            case Enums.eChestType.WOODEN:
            case Enums.eChestType.BRONZE:
            case Enums.eChestType.FTUE:
                {
                    // Level maps chest types to display tiers: WOODEN, BRONZE and FTUE share tier
                    // 1. A type not listed keeps the previous level.
                    m_nChestQualityLevel = 1;
                }
                break;
            // rare
            case Enums.eChestType.SILVER:
                {
                    m_nChestQualityLevel = 2;
                }
                break;
            // epic
            case Enums.eChestType.GOLD:
                {
                    m_nChestQualityLevel = 3;
                }
                break;
            // legendary
            case Enums.eChestType.PLATINUM:
                {
                    m_nChestQualityLevel = 4;
                }
                break;
        }

        m_Common_Text.SetActive(m_nChestQualityLevel == 1);
        m_Rare_Text.SetActive(m_nChestQualityLevel == 2);
        m_Epic_Text.SetActive(m_nChestQualityLevel == 3);
        m_Legendary_Text.SetActive(m_nChestQualityLevel == 4);

        m_UpgradedRare_Text.SetActive(false);
        m_UpgradedEpic_Text.SetActive(false);
        m_UpgradedLegendary_Text.SetActive(false);

        // Tiers 1 and 2 share one background.
        m_Common_Rare_Background.SetActive(m_nChestQualityLevel == 1 || m_nChestQualityLevel == 2);
        m_Epic_Background.SetActive(m_nChestQualityLevel == 3);
        m_Legendary_Background.SetActive(m_nChestQualityLevel == 4);

        // play music
        Main.AudioManager.PlayMusic(cAudioManager.eMusic.MENU);
        Main.AudioManager.StopVO();
    }

    private void Update()
    {
        if (m_bConditionsMetForUpgrade == true)
        {
            // Polled every frame because video availability can change while the screen is open.
            Boolean bReady = Main.AdvertsManager.IsReadyToShowRewardedVideo(cAdvertsManager.VideoRewardItem.CHEST_UPGRADE);
            m_UpgradeButton.SetActive(bReady);
        }        
    }
    
    /// <summary>
    /// Assumes chest enum values are ordered by quality, so adding one gives the next tier, e.g.
    /// SILVER becomes GOLD. Calling it with the highest type steps past the last tier.
    /// </summary>
    public void UpgradeChest()
    {
        // record old chest type
        Enums.eChestType eOldChest = m_ChestQuality;

        // upgrade chest
        m_ChestQuality = (Enums.eChestType)((Int32)m_ChestQuality + 1);

        // update save data

        // find awarded chest
        // the awarded chest will always be the last chest added
        for (Enums.eChestSlot eSlot = Enums.eChestSlot.SLOT_3; eSlot >= Enums.eChestSlot.SLOT_1; --eSlot)
        {
            // Slots are scanned from last to first so the most recently added chest of the old
            // type is replaced, keeping its island.
            if (Main.SaveDataPlayer.GetChestTypeFromSlot(eSlot) == eOldChest)
            {
                // we need to also remove it from the count and re-add it for each count decrement
                Enums.eIsland eIsland = Main.SaveDataPlayer.GetChestIslandFromSlot(eSlot);

                // remove awarded chest
                Main.SaveDataPlayer.RemoveChestFromSlot(eSlot);

                // add upgraded chest
                Main.SaveDataPlayer.PutChestInSlot(eSlot, m_ChestQuality, eIsland);

                break;
            }
        }

        // add upgraded chest to scene
        m_UpgradedChestInstance = Main.MetagameManager.GetChestFromPool(m_ChestQuality, false);
        // The old chest stays in the scene until UpgradeAnimationComplete returns it to the pool.
        m_UpgradedChestInstance.Reset(m_UpgradedChestHolder);

        // trigger upgrade animation
        m_UpgradeAnimator.SetTrigger(m_nUpgradeTrigger);

        // remove upgrade button
        m_UpgradeButton.SetActive(false);

        // turn off background texts
        m_Common_Text.SetActive(false);
        m_Rare_Text.SetActive(false);
        m_Epic_Text.SetActive(false);
        m_Legendary_Text.SetActive(false);

        // turn on upgraded background texts
        m_UpgradedRare_Text.SetActive(m_nChestQualityLevel == 1);
        m_UpgradedEpic_Text.SetActive(m_nChestQualityLevel == 2);
        m_UpgradedLegendary_Text.SetActive(m_nChestQualityLevel == 3);

        m_Common_Rare_Background.SetActive(m_nChestQualityLevel == 1);
        m_Epic_Background.SetActive(m_nChestQualityLevel == 2);
        m_Legendary_Background.SetActive(m_nChestQualityLevel == 3);

        // Stops Update from showing the button again, so only one upgrade per screen opening.
        m_bConditionsMetForUpgrade = false;
    }

    public void UpgradeAnimationComplete()
    {
        // remove old chest from scene
        Main.MetagameManager.ReturnChestToPool(m_ChestInstance, false);
        m_ChestInstance = null;
    }

    // helper method to update chest in scene
    private void UpdateChest()
    {
        // remove old chest from scene
        Main.MetagameManager.ReturnChestToPool(m_ChestInstance, false);

        // add new chest to scene
        m_ChestInstance = Main.MetagameManager.GetChestFromPool(m_ChestQuality, false);
        m_ChestInstance.Reset(m_ChestHolder);
    }

    // pass rotation of the chest to will determine direction of pickup/pickdrop zones
    public Vector3 GetChestHolderRotation()
    {
        if(m_UpgradedChestInstance == null)
        {
            return m_ChestHolder.eulerAngles;
        }

        // Once an upgrade exists its holder decides the direction, as that chest is the one passed
        // on.
        return m_UpgradedChestHolder.eulerAngles;
    }

    public cChestInstance PassThroughChestInstance()
    {
        // set chest in main page ready for destruction after a certain amount of time
        cChestInstance chestInstance = m_ChestInstance;

        // Hands ownership to the caller and clears the field so this screen will not return the
        // same instance to the pool.
        if(m_UpgradedChestInstance == null)
        {
            m_ChestInstance = null;
        }
        else
        {
            chestInstance = m_UpgradedChestInstance;
            m_UpgradedChestInstance = null;
        }

        return chestInstance;
    }

    public Enums.eChestType GetChest()
    {
        return m_ChestQuality;
    }

    public void ClearChest()
    {
        m_ChestQuality = Enums.eChestType.NOT_SET;
    }
}
