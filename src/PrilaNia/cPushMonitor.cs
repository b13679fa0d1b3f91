using UnityEngine;

namespace PrilaNia
{
	/// <summary>
	/// Slot for the push subscription statuses provided by the VALVATOR framework.
	/// </summary>
    public class cPushMonitor : cPushStatus
    {
        void Awake()
        {
            // Registers this object by name as the receiver of push messages.
            VALVATOR.gPushClass.CallStatic("setMonitor", gameObject.name);
        }

        void OnDestroy()
        {
            VALVATOR.gPushClass.CallStatic("setMonitor", (object[])null);
        }

        /// <summary>
        /// Private and called by name through a native message. It pulls the current status from
        /// the native side and then dispatches it.
        /// </summary>
        private void PushUpdate()
        {
            int status = VALVATOR.gPushClass.CallStatic<int>("update");
            dispatch(status);
        }
    }
}
