/*
 * Unpacks two 2-bit fields from one integer into the pause-game callback and the push-subscription
 * callback.
 */
using System;

using UnityEngine;

namespace PrilaNia
{
    public abstract class cPushStatus : MonoBehaviour
    {
        private const int FIELD_WIDTH = 2;
        private const int FIELD_MASK = (1 << FIELD_WIDTH) - 1;
        private const int VALUE_NO = 0;
        private const int VALUE_YES = 1;

        public System.Action<bool> onRequestPauseGame = delegate { };
        public System.Action<bool> onSubscribedToPushNotifications = delegate { };

        protected void dispatch(int flagsInt)
        {
            int flag = (flagsInt >> (FIELD_WIDTH * 0)) & FIELD_MASK;
            // Bits 0–1 drive pause and bits 2–3 drive subscription, so 4 (binary 0100) gives pause
            // false and subscribed true; a value of 2 or 3 raises nothing for that field.
            int flagTwo = (flagsInt >> (FIELD_WIDTH * 1)) & FIELD_MASK;

            // The two fields are checked independently, so one call can raise both callbacks.
            if (flag == VALUE_YES)
            {
                onRequestPauseGame(true);
            }
            else if (flag == VALUE_NO)
            {
                onRequestPauseGame(false);
            }
            if (flagTwo == VALUE_YES)
            {
                onSubscribedToPushNotifications(true);
            }
            else if (flagTwo == VALUE_NO)
            {
                onSubscribedToPushNotifications(false);
            }
        }
    }
}
