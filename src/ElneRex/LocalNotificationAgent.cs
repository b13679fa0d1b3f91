/*
 * Schedules and cancels Android alarms that broadcast to a receiver class through Unity's Java
 * bridge. Each scheduled notification takes the next id from a shared static counter. That id
 * becomes the intent's data URI, which keeps the pending intents apart, and it is also put in as
 * an extra alongside the product name, the alert body and a Bundle built from userInfo. Schedule
 * turns the fire date into wall-clock milliseconds and sets a wake-up alarm. CancelAll tries every
 * id up to the cap, cancels any alarm whose pending intent still exists, clears posted
 * notifications and resets the counter.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ElneRex {
    public sealed class LocalNotificationAgent {
        /** Will cancel an existing version of the alarm if it exists, then create a new one */
        private static readonly int FLAG_CANCEL_CURRENT = 0x10000000;

        /** If the intent currently exists, do not create it and instead return null */
        private static readonly int FLAG_NO_CREATE = 0x20000000;

        /** Can only be used once. After send(int) is called the pending intent is cancelled */
        private static readonly int FLAG_ONE_SHOT = 0x40000000;

        /** Maximum notifications this agent will agree to create */
        private static readonly int maxNotifications = 0x40;

        /// <summary>
        /// Id for the next Schedule call; it rises from zero towards maxNotifications and returns
        /// to zero only in CancelAll.
        /// </summary>
        private static int nextNotificationId = 0;

        private static readonly AndroidJavaClass systemClass = new AndroidJavaClass("java.lang.System");
        private static readonly AndroidJavaClass pendingIntentClass = new AndroidJavaClass("android.app.PendingIntent");
        private static readonly AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        private static readonly AndroidJavaClass receiverClass = new AndroidJavaClass("com.elnerex.notifications.Receiver");
        /// <summary>
        /// The key names are read from the receiver's static fields in the static constructor, so
        /// both sides use the same keys.
        /// </summary>
        private static string ID_EXTRA;         /* Int (instead of Unity's String) */
        private static string TITLE_EXTRA;      /* String */
        private static string TEXT_EXTRA;       /* String */
        private static string USERINFO_EXTRA;   /* String -> AndroidJavaObject Serialized via Bundle.putX() */

		/// <summary>
		/// Runs once, before any static member is used, and fills the four extra key names from the
		/// receiver class.
		/// </summary>
		static LocalNotificationAgent() {
			AndroidJavaObject activity = FatApp_AndroidJava.GetCurrentActivity();
			string packageName = activity.Call<string>("getPackageName");

            ID_EXTRA = receiverClass.GetStatic<string>("ID_EXTRA");
            TITLE_EXTRA = receiverClass.GetStatic<string>("TITLE_EXTRA");
            TEXT_EXTRA = receiverClass.GetStatic<string>("TEXT_EXTRA");
            USERINFO_EXTRA = receiverClass.GetStatic<string>("USERINFO_EXTRA");
        }

		public static void CancelAll() {
			AndroidJavaObject activity = FatApp_AndroidJava.GetCurrentActivity(), alarmManager, notificationManager;

			getServices(activity, out alarmManager, out notificationManager);

            // Cancelling needs a pending intent that matches the scheduled one, so the same model
            // intent is rebuilt with each id's URI in turn.
            if (alarmManager != null) {
                AndroidJavaObject intent = makeModelIntent(activity);
				// All 64 ids are tried, whatever the current value of nextNotificationId.
				for (int i = 0; i < maxNotifications; i++) {
					setIntentUri(intent, i);

					// With cancelling true, FLAG_NO_CREATE makes getBroadcast return null for an
					// id with no pending intent, so nothing new is created here.
					AndroidJavaObject pendingIntent = getBroadcast(activity, intent, true);

					if (pendingIntent != null) {
						alarmManager.Call("cancel", pendingIntent);
					}
				}
            }

            if (notificationManager != null) {
				notificationManager.Call("cancelAll");
            }

            // Resetting lets Schedule hand out ids from 0 again.
            nextNotificationId = 0;
        }

        /* Calls android.app.AlarmManager.set */
        public static void Schedule(LocalNotification notification) {
            AndroidJavaObject activity = FatApp_AndroidJava.GetCurrentActivity(), alarmManager, notificationManager;

			getServices(activity, out alarmManager, out notificationManager);

			// After 64 notifications have been scheduled since the last CancelAll, every further
			// call throws until the counter is reset.
			if (nextNotificationId == maxNotifications) {
				throw new Exception("More local notifications set up than anticipated");
			}

            // If either service is missing, nothing is scheduled and the counter stays the same.
            if (alarmManager != null && notificationManager != null) {
                AndroidJavaObject intent = makeModelIntent(activity);
                setIntentUri(intent, nextNotificationId);

                /* Set extras (required by receiver) */
                intent.Call<AndroidJavaObject>("putExtra", ID_EXTRA, nextNotificationId);
                // The title is the app's product name; from the notification, only alertBody,
                // userInfo and fireDate reach the alarm.
                intent.Call<AndroidJavaObject>("putExtra", TITLE_EXTRA, Application.productName);
                intent.Call<AndroidJavaObject>("putExtra", TEXT_EXTRA, notification.alertBody);
                // convertUserInfo throws NotSupportedException for a value type it cannot map, and
                // it does so before any alarm is set.
                intent.Call<AndroidJavaObject>("putExtra", USERINFO_EXTRA, convertUserInfo(notification.userInfo));

                long triggerAtTime = convertFireDate(notification.fireDate);
                AndroidJavaObject pendingIntent = getBroadcast(activity, intent, false);

                // 1 is AlarmManager.RTC_WAKEUP: the trigger time is wall-clock milliseconds since
                // the epoch, and the alarm wakes the device.
                int RTC_WAKEUP = 1;
                alarmManager.Call("set", RTC_WAKEUP, triggerAtTime, pendingIntent);

                // Advanced only after set succeeds, so the next call gets a fresh URI.
                nextNotificationId++;
            }
        }

        public static void ClearAllNotifications() {
        }

        private static void getServices(AndroidJavaObject context, out AndroidJavaObject alarmManager, out AndroidJavaObject notificationManager) {
            // "alarm" and "notification" are the string values of Context.ALARM_SERVICE and
            // Context.NOTIFICATION_SERVICE.
            alarmManager = context.Call<AndroidJavaObject>("getSystemService", "alarm");
            notificationManager = context.Call<AndroidJavaObject>("getSystemService", "notification");
        }

        private static AndroidJavaObject makeModelIntent(AndroidJavaObject context) {
            // Builds an explicit intent aimed at the receiver class; callers then add the URI and
            // the extras.
            return new AndroidJavaObject("android.content.Intent", context, receiverClass);
        }

        private static void setIntentUri(AndroidJavaObject intent, int notificationId) {
            /* This basically sets a unique identifier for the intent */
            AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("fromParts", "notify", notificationId.ToString(), null);
            // Pending intents treat intents that differ only in their extras as equal, so the data
            // URI (for example notify:5 for id 5) is what keeps each id separate.
            intent.Call<AndroidJavaObject>("setData", uri);
        }

        private static AndroidJavaObject getBroadcast(AndroidJavaObject context, AndroidJavaObject intent, bool cancelling) {
            /* Either returns null because the broadcast does not exist, or creates it */
            int flags = FLAG_ONE_SHOT | (cancelling ? FLAG_NO_CREATE : FLAG_CANCEL_CURRENT);
            // Scheduling uses ONE_SHOT|CANCEL_CURRENT = 0x50000000, which replaces any intent held
            // for the URI; cancelling uses ONE_SHOT|NO_CREATE = 0x60000000.
            AndroidJavaObject broadcast = null;

            try {
				broadcast = pendingIntentClass.CallStatic<AndroidJavaObject>("getBroadcast", context, 0, intent, flags);
			} catch (Exception e) {
				// Android-side exceptions are rethrown; any other exception is swallowed and null
				// is returned.
				if (e is AndroidJavaException) {
					throw;
				}
            }

            return broadcast;
        }

        /**
         * Limited to a subset of Java's own Bundle.putX methods
         */
        private static AndroidJavaObject convertUserInfo(IDictionary userInfo) {
            AndroidJavaObject bundle = new AndroidJavaObject("android.os.Bundle");

            // Each value picks its Bundle method by runtime type; for example, an int[] gives
            // putIntArray and a string gives putString.
            foreach (DictionaryEntry entry in userInfo) {
                object key = entry.Key;
                object value = entry.Value;

                Type type = value.GetType();
                string putMethod;

                if (type.IsArray) {
                    putMethod = putMethodForType(type.GetElementType()) + "Array";
                } else {
                    putMethod = putMethodForType(type);
                }

                bundle.Call(putMethod, key, value);
            }

            return bundle;
        }

        private static string putMethodForType(Type type) {
            // Type codes not listed here, such as Byte, Int16, Decimal or DateTime, are rejected.
            switch (Type.GetTypeCode(type)) {
                case TypeCode.Boolean: return "putBoolean";
                case TypeCode.Char: return "putChar";
                case TypeCode.Double: return "putDouble";
                case TypeCode.Int32: return "putInt";
                case TypeCode.Int64: return "putLong";
                case TypeCode.SByte: return "putByte";
                case TypeCode.Single: return "putFloat";
                case TypeCode.String: return "putString";
                default:
                    throw new NotSupportedException("No conversion provided for userInfo of type " + type);
            }
        }

        private static long convertFireDate(DateTime fireDate) {
            // The delay is measured against now in the fireDate's own kind, so a Utc fireDate is
            // compared with Utc now; e.g. fireDate ten minutes ahead gives a delta of 600000 ms.
            TimeSpan relativeTime = fireDate.Kind == DateTimeKind.Utc ? fireDate - DateTime.UtcNow : fireDate - DateTime.Now;

            // The delay is added to the Java clock's current time, so the alarm fires that long
            // from now on the device's wall clock.
            long now = systemClass.CallStatic<long>("currentTimeMillis");

            // The cast drops fractional milliseconds; a fireDate in the past gives a negative
            // delta and a trigger time earlier than now.
            long delta = (long) relativeTime.TotalMilliseconds;

            return now + delta;
		}
	}
}
