/*
 * Unpacks four 2-bit fields from one integer and raises cross-promotion news callbacks for whether
 * auto and manual news are ready and whether each was closed.
 */
using System;

using UnityEngine;

namespace PrilaNia
{
    public abstract class cCrossPromoStatus : MonoBehaviour
    {
        private const int FIELD_WIDTH = 2;
        private const int FIELD_MASK = (1 << FIELD_WIDTH) - 1;
        private const int VALUE_NO = 0;
        private const int VALUE_YES = 1;

        public System.Action<bool> onAutoNewsReady = delegate { };
        public System.Action<bool> onManualNewsReady = delegate { };
        public System.Action onAutoNewsClosed = delegate { };
        public System.Action onManualNewsClosed = delegate { };

        protected void dispatch(int flagsInt)
        {
            int flag = (flagsInt >> (FIELD_WIDTH * 0)) & FIELD_MASK;
            // The fields sit at bits 0, 2, 4 and 6, so 73 (1 + 2·4 + 1·64) gives auto ready true,
            // nothing for manual readiness since 2 matches neither value, no auto close, and a
            // manual close.
            int flagTwo = (flagsInt >> (FIELD_WIDTH * 1)) & FIELD_MASK;
            int flagThree = (flagsInt >> (FIELD_WIDTH * 2)) & FIELD_MASK;
            int flagFour = (flagsInt >> (FIELD_WIDTH * 3)) & FIELD_MASK;

            if (flag == VALUE_YES)
            {
                onAutoNewsReady(true);
            }
            else if (flag == VALUE_NO)
            {
                onAutoNewsReady(false);
            }
            if (flagTwo == VALUE_YES)
            {
                onManualNewsReady(true);
            }
            else if (flagTwo == VALUE_NO)
            {
                onManualNewsReady(false);
            }

            // The close fields fire only on YES; a NO value raises nothing.
            if (flagThree == VALUE_YES)
            {
                onAutoNewsClosed();
            }

            if (flagFour == VALUE_YES)
            {
                onManualNewsClosed();
            }
        }
    }
}
