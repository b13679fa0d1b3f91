using UnityEngine;

namespace PrilaNia
{
	/// <summary>
	/// Slot for the cross promo management statuses provided by the VALVATOR framework.
	/// </summary>
    public class cCrossPromoMonitor : cCrossPromoStatus
    {
        void Awake()
        {
            // Registers this object by name as the receiver of cross promo messages.
            VALVATOR.gCrossPromoClass.CallStatic("setMonitor", gameObject.name);
        }

        void OnDestroy()
        {
            VALVATOR.gCrossPromoClass.CallStatic("setMonitor", (object[])null);
        }

        /// <summary>
        /// Invoked by name from the native side. It reads the status and then dispatches it.
        /// </summary>
        private void CrossPromoUpdate()
        {
            int status = VALVATOR.gCrossPromoClass.CallStatic<int>("update");
            dispatch(status);
        }
    }
}
