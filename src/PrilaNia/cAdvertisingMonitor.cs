using UnityEngine;

namespace PrilaNia
{
	/// <summary>
	/// Responder for all ad-serving messaging/events.
	///
	/// The monitor that sends and recieves notifications from the JALNERIA SDK's ad events
	/// </summary>
    public class cAdvertisingMonitor : cAdvertisingStatus
    {
        void Awake()
        {
            // Registers this object by name as the receiver of ad event messages.
            VALVATOR.gAdvertisingClass.CallStatic("setMonitor", gameObject.name);
        }

        void OnDestroy()
        {
            // Clears the receiver so no ad messages are sent to a destroyed object.
            VALVATOR.gAdvertisingClass.CallStatic("setMonitor", (object[])null);
        }
    }
}
