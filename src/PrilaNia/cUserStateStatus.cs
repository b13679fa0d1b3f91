/*
 * Parses native replies to user-state restores and to coupon verification into callbacks.
 */
using System;

using UnityEngine;

namespace PrilaNia {
	public abstract class cUserStateStatus : MonoBehaviour {
		public System.Action<int, string> onResponse = delegate {};
		public System.Action<VALVATOR.CouponVerificationStatus, string> onCouponResponse = delegate {};
	

    private void RestoreResponse(string message)
    {
        // Splits on the first colon only, so "3:ab:cd" gives 3 and "ab:cd"; with no colon there is
        // only one part and parts[1] throws.
        var parts = message.Split(new[] { ':' }, 2);

        // A non-numeric prefix throws in int.Parse.
        int userStateNumber = int.Parse(parts[0]);
        string userStateId = parts[1];

        onResponse(userStateNumber, userStateId);
    }



    private void CouponResponse(string message)
    {
        var status = extractVerificationStatus(message);
        // Everything after the status letter is passed on, so "Vxyz" gives VERIFIED and "xyz".
        var azs = message.Substring(1);

        onCouponResponse(status, azs);
    }

    /// <summary>
    /// Maps the first character to a status; an empty input or an unknown letter throws.
    /// </summary>
    private VALVATOR.CouponVerificationStatus extractVerificationStatus(string message)
    {
        switch (message[0])
        {
            case 'V':
                return VALVATOR.CouponVerificationStatus.VERIFIED;

            case 'M':
                return VALVATOR.CouponVerificationStatus.FAIL_MISSING_PARAMETERS;

            case 'W':
                return VALVATOR.CouponVerificationStatus.FAIL_WRONG_SIGNATURE;

            case 'A':
                return VALVATOR.CouponVerificationStatus.FAIL_COUPON_ALREADY_VERIFIED;

            case 'N':
                return VALVATOR.CouponVerificationStatus.FAIL_COUPON_DOES_NOT_EXIST;

            default:
                throw new Exception("Coupon verification status not recognised");
        }
    }
	}
}
