using UnityEngine;

namespace PrilaNia
{
    /// <summary>
	/// Slot for the age gate management statuses provided by the VALVATOR framework.
	/// </summary>
    public class cAgeGateMonitor : cAgeGateStatus
    {
        void Awake()
        {
            // Registers this object by name as the receiver of age gate messages.
            VALVATOR.gAgeGateClass.CallStatic("setMonitor", gameObject.name);
        }

        void OnDestroy()
        {
            VALVATOR.gAgeGateClass.CallStatic("setMonitor", (object[])null);
        }
        
        /// <summary>
        /// Invoked by name from the native side. It reads the status and then dispatches it.
        /// </summary>
        private void AgeGateUpdate()
        {
            int status = VALVATOR.gAgeGateClass.CallStatic<int>("update");
            dispatch(status);
        }
    }
}
