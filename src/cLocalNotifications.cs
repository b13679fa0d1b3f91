/*
 * Schedules local notifications when the application is paused. Localized texts are fetched in
 * Awake into rotating pools. OnApplicationPause reads chest slots and timers from Main's managers
 * and first schedules reminders for the current main-slot and free-chest states. It then fills the
 * following week with evenly spaced reminders. Each pool's last-used index is kept in save data
 * and saved after every use, so messages keep rotating across pauses.
 */
using System;
using UnityEngine;
using I2.Loc;
using Enums;

public class cLocalNotifications : MonoBehaviour
{
    #region MemberVars
    private string[] m_MainChestEmpty;
    private string[] m_MainChestUnlocked;
    private string[] m_MainChestWaiting;
    private string[] m_FreeChestUnlocked;
    private string[] m_FreeChestWaiting;
    private string[] m_DefaultReengagement;

    // Android notifications max out at 7 days, with time formats, and iOs notifications are limited to 64, so I'll go for 1 week in seconds as a default value
    private int m_nNotificationTimeLimit = 604800;

    #endregion

    //----------------------------------------------------------------------------------------------

    #region UnityMessages

    //-----------------------------------------------------------------
    private void Awake()
    {
        // Texts are resolved once, in the language active when the component wakes. The pool sizes
        // of 3, 3, 5, 3, 5 and 4 set the rotation lengths.
        m_MainChestEmpty = new string[]
        {
            ScriptLocalization.Get("Notifications/main_empty1"),
            ScriptLocalization.Get("Notifications/main_empty2"),
            ScriptLocalization.Get("Notifications/main_empty3")
        };

        m_MainChestUnlocked = new string[]
        {
            ScriptLocalization.Get("Notifications/main_cooldown1"),
            ScriptLocalization.Get("Notifications/main_cooldown2"),
            ScriptLocalization.Get("Notifications/main_cooldown3")
        };

        m_MainChestWaiting = new string[]
        {
            ScriptLocalization.Get("Notifications/main_chest1"),
            ScriptLocalization.Get("Notifications/main_chest2"),
            ScriptLocalization.Get("Notifications/main_chest3"),
            ScriptLocalization.Get("Notifications/main_chest4"),
            ScriptLocalization.Get("Notifications/main_chest5")
        };

        m_FreeChestUnlocked = new string[]
        {
            ScriptLocalization.Get("Notifications/free_cooldown1"),
            ScriptLocalization.Get("Notifications/free_cooldown2"),
            ScriptLocalization.Get("Notifications/free_cooldown3")
        };

        m_FreeChestWaiting = new string[]
        {
            ScriptLocalization.Get("Notifications/free_chest1"),
            ScriptLocalization.Get("Notifications/free_chest2"),
            ScriptLocalization.Get("Notifications/free_chest3"),
            ScriptLocalization.Get("Notifications/free_chest4"),
            ScriptLocalization.Get("Notifications/free_chest5")
        };

        m_DefaultReengagement = new string[]
        {
            ScriptLocalization.Get("Notifications/default1"),
            ScriptLocalization.Get("Notifications/default2"),
            ScriptLocalization.Get("Notifications/default3"),
            ScriptLocalization.Get("Notifications/default4"),
        };
    }
    #endregion

    //----------------------------------------------------------------------------------------------

    #region CustomMethods

    private void OnApplicationPause(bool paused)
    {
        // Runs only when pausing, and only if both managers exist (a destroyed or missing Unity
        // object tests as false).
        if (!paused || !Main.MetagameManager || !Main.UserNotificationManager)
        {
            return;
        }

        string title = ScriptLocalization.Notifications.title;
        string message = string.Empty;

        // The lambda captures the variable message, not its value, so each call sends whatever
        // message holds at that moment. It must be assigned before every call.
        Action<int, bool> scheduleNotification = (int timeTillShown, bool addBadge) => {
            Main.UserNotificationManager.ScheduleNotification(title, message, timeTillShown, addBadge);
        };

        // Name of the chest in the main slot, formatted into the main-slot texts.
        eChestType mainChestType = Main.SaveDataPlayer.GetChestTypeFromSlot(eChestSlot.SLOT_MAIN);
        string mainSlotChestName = Main.ChestPreviewPopupScreen.GetTranslatedChestName(mainChestType);
        bool bIsMainSlotFilled = Main.MetagameManager.IsMainSlotFull();

        float fMainChestTimeLeft = Main.MetagameManager.GetChestTimeLeft(eChestType.NOT_SET);
        // True when any of slots 1 to 3 holds a chest.
        bool bHasAvailableChests = Main.SaveDataPlayer.GetChestTypeFromSlot(eChestSlot.SLOT_1) != eChestType.NOT_SET ||
                                    Main.SaveDataPlayer.GetChestTypeFromSlot(eChestSlot.SLOT_2) != eChestType.NOT_SET ||
                                    Main.SaveDataPlayer.GetChestTypeFromSlot(eChestSlot.SLOT_3) != eChestType.NOT_SET;


        // Main chest ready: a waiting reminder after the tweakable number of minutes. Rotation
        // example with five texts: a last index of 4 wraps to 0.
        if (bIsMainSlotFilled && fMainChestTimeLeft == 0f)
        {
            int nextNotification = Main.SaveDataPlayer.LastMainChestWaitingNotificationIndex + 1;
            if (nextNotification >= m_MainChestWaiting.Length)
            {
                nextNotification = 0;
            }

            Main.SaveDataPlayer.LastMainChestWaitingNotificationIndex = nextNotification;
            Main.SaveDataManager.SaveGame();

            message = LocalizationManager.FixRTL_IfNeeded(string.Format(m_MainChestWaiting[nextNotification], mainSlotChestName));
            scheduleNotification(Main.TweakablesManager.m_nMinutesUntilMainChestEmptyReminder * 60, true);
        }

        // Main slot empty while chests wait in other slots.
        if (!bIsMainSlotFilled && bHasAvailableChests)
        {
            int nextNotification = Main.SaveDataPlayer.LastMainChestEmptyNotificationIndex + 1;
            if (nextNotification >= m_MainChestEmpty.Length)
            {
                nextNotification = 0;
            }

            Main.SaveDataPlayer.LastMainChestEmptyNotificationIndex = nextNotification;
            Main.SaveDataManager.SaveGame();

            message = LocalizationManager.FixRTL_IfNeeded(string.Format(m_MainChestEmpty[nextNotification], mainSlotChestName));
            scheduleNotification(Main.TweakablesManager.m_nMinutesUntilMainChestEmptyReminder * 60, true);
        }

        // Main chest still counting down: the reminder fires when its time left runs out,
        // truncated to whole seconds.
        if (bIsMainSlotFilled && fMainChestTimeLeft > 0f)
        {
            int nextNotification = Main.SaveDataPlayer.LastMainChestUnlockedNotificationIndex + 1;
            if (nextNotification >= m_MainChestUnlocked.Length)
            {
                nextNotification = 0;
            }

            Main.SaveDataPlayer.LastMainChestUnlockedNotificationIndex = nextNotification;
            Main.SaveDataManager.SaveGame();

            // The third unlocked text is used without formatting in the chest name.
            if (nextNotification == 2)
            {
                message = LocalizationManager.FixRTL_IfNeeded(m_MainChestUnlocked[2]);
            }
            else
            {
                message = LocalizationManager.FixRTL_IfNeeded(string.Format(m_MainChestUnlocked[nextNotification], mainSlotChestName));
            }

            scheduleNotification((int)fMainChestTimeLeft, true);
        }

        bool bIsFreeChestAvailable = Main.MetagameManager.IsAnyFreeChestAvailable();
        float fFreeChestTimeLeft = Main.MetagameManager.GetChestTimeLeft(eChestType.FREE);

        // Free chest not available yet: the reminder fires when its timer ends.
        if (!bIsFreeChestAvailable && fFreeChestTimeLeft > 0f)
        {
            int nextNotification = Main.SaveDataPlayer.LastFreeChestUnlockedNotificationIndex + 1;
            if (nextNotification >= m_FreeChestUnlocked.Length)
            {
                nextNotification = 0;
            }

            Main.SaveDataPlayer.LastFreeChestUnlockedNotificationIndex = nextNotification;
            Main.SaveDataManager.SaveGame();

            message = LocalizationManager.FixRTL_IfNeeded(m_FreeChestUnlocked[nextNotification]);

            scheduleNotification((int)fFreeChestTimeLeft, true);
        }

        // Hours are converted to seconds, e.g. 24 hours gives 86400, and the loop runs while the
        // next slot is within 604800. Each reminder scheduled in the loop takes its own slot. With
        // only default notifications and 24 hours, that gives seven, at days 1 to 7.
        int nMinTimeBetweenNotifications = (int)(Main.TweakablesManager.m_fHoursUntilNotification * 3600);
        int nScheduledTime = nMinTimeBetweenNotifications;
        while (nScheduledTime <= m_nNotificationTimeLimit)
        {
            if (bIsMainSlotFilled)
            {
                // Compared with the advancing slot, so a main chest still counting down at this
                // slot gets no reminder in this pass.
                if (fMainChestTimeLeft < nScheduledTime)
                {
                    int nextNotification = Main.SaveDataPlayer.LastMainChestWaitingNotificationIndex + 1;
                    if (nextNotification >= m_MainChestWaiting.Length)
                    {
                        nextNotification = 0;
                    }

                    Main.SaveDataPlayer.LastMainChestWaitingNotificationIndex = nextNotification;
                    Main.SaveDataManager.SaveGame();

                    message = LocalizationManager.FixRTL_IfNeeded(string.Format(m_MainChestWaiting[nextNotification], mainSlotChestName));
                    scheduleNotification(nScheduledTime, false);

                    nScheduledTime += nMinTimeBetweenNotifications;
                }
            }
            else if (!bIsMainSlotFilled && bHasAvailableChests)
            {
                int nextNotification = Main.SaveDataPlayer.LastMainChestEmptyNotificationIndex + 1;
                if (nextNotification >= m_MainChestEmpty.Length)
                {
                    nextNotification = 0;
                }

                Main.SaveDataPlayer.LastMainChestEmptyNotificationIndex = nextNotification;
                Main.SaveDataManager.SaveGame();

                message = LocalizationManager.FixRTL_IfNeeded(string.Format(m_MainChestEmpty[nextNotification], mainSlotChestName));
                scheduleNotification(nScheduledTime, false);

                nScheduledTime += nMinTimeBetweenNotifications;
            }

            // A free chest reminder is sent when one is available, or when its timer ends before
            // this slot.
            if (bIsFreeChestAvailable || fFreeChestTimeLeft < nScheduledTime)
            {
                int nextNotification = Main.SaveDataPlayer.LastFreeChestWaitingNotificationIndex + 1;
                if (nextNotification >= m_FreeChestWaiting.Length)
                {
                    nextNotification = 0;
                }

                Main.SaveDataPlayer.LastFreeChestWaitingNotificationIndex = nextNotification;
                Main.SaveDataManager.SaveGame();

                message = LocalizationManager.FixRTL_IfNeeded(m_FreeChestWaiting[nextNotification]);

                scheduleNotification(nScheduledTime, false);

                nScheduledTime += nMinTimeBetweenNotifications;
            }

            //  schedule a default reengagement notification
            int nextDefaultNotification = Main.SaveDataPlayer.LastDefaultReengagementNotificationIndex + 1;
            if (nextDefaultNotification >= m_DefaultReengagement.Length)
            {
                nextDefaultNotification = 0;
            }

            Main.SaveDataPlayer.LastDefaultReengagementNotificationIndex = nextDefaultNotification;
            Main.SaveDataManager.SaveGame();

            message = LocalizationManager.FixRTL_IfNeeded(m_DefaultReengagement[nextDefaultNotification]);
            scheduleNotification(nScheduledTime, false);

            // Every pass advances the slot by at least this one interval.
            nScheduledTime += nMinTimeBetweenNotifications;
        }
    }
    #endregion
}
