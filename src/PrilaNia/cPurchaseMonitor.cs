using UnityEngine;

namespace PrilaNia
{
	/// <summary>
	/// Slot for the purchase status provided by the VALVATOR framework.
	///
	/// EventObserved
	/// 
	/// Tells the native purchase manager that the current purchase event has been handled.
	/// </summary>
    public class cPurchaseMonitor : cPurchaseStatus
    {
		void Awake()
		{
            // Registers this object by name as the receiver of purchase messages.
            VALVATOR.gPurchaseClass.CallStatic("setMonitor", gameObject.name);
		}
	
		void OnDestroy()
		{
            VALVATOR.gPurchaseClass.CallStatic("setMonitor", (object[])null);
		}

        /// <summary>
        /// Tells the native purchase manager that the current purchase event has been handled.
        /// </summary>
        protected override void EventObserved()
        {
            VALVATOR.gPurchaseClass.CallStatic("eventObserved");
        }
    }
}
