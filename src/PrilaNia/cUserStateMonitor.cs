using UnityEngine;

namespace PrilaNia
{
	/// <summary>
	/// Slot for the user state statuses provided by the VALVATOR framework.
	/// 
	/// The User State module provides devices access to a server-side store in which states are created and stored,
	/// so that users may retrieve and restore them if necessary.
	/// </summary>
    public class cUserStateMonitor : cUserStateStatus
    {
        void Awake()
        {
            // Registers this object by name as the receiver of user state messages, such as
            // restore and coupon results.
            VALVATOR.gUserStateClass.CallStatic("setMonitor", gameObject.name);
        }

        void OnDestroy()
        {
            // Clears the registration, so messages stop once the object is destroyed.
            VALVATOR.gUserStateClass.CallStatic("setMonitor", (object[])null);
        }
    }
}
