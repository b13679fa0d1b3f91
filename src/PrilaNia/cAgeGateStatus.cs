/*
 * Reads the age-gate answer from a packed flag integer and reports it through onAgeGatePassed.
 */
using System;

using UnityEngine;

namespace PrilaNia
{
    public abstract class cAgeGateStatus : MonoBehaviour
    {
        private const int FIELD_WIDTH = 2;
        private const int FIELD_MASK = (1 << FIELD_WIDTH) - 1;
        private const int VALUE_NO = 0;
        private const int VALUE_YES = 1;

        public System.Action<bool> onAgeGatePassed = delegate { };

        protected void dispatch(int flagsInt)
        {
            // Bits 0–1 hold the field, so 5 (binary 101) masks to 1 and passes true; values 2 or 3
            // raise nothing.
            int flag = (flagsInt >> (FIELD_WIDTH * 0)) & FIELD_MASK;

            if (flag == VALUE_YES)
            {
                onAgeGatePassed(true);
            }
            else if (flag == VALUE_NO)
            {
                onAgeGatePassed(false);
            }
        }
    }
}
