using UnityEngine;

namespace PrilaNia
{
    /// <summary>
    /// Slot for the configuration messages provided by the VALVATOR framework.
    ///
    /// The Configuration module fetches a generic configuration on every start-up and broadcasts messages to the app 
    /// whenever the generic configuration has been received from the network.
    /// </summary>
    public class cConfigurationMonitor : cConfigurationStatus
    {
		void Awake()
		{
            // The GameObject name is the target the native side sends messages to. Renaming the
            // object after Awake leaves the native side pointing at the old name.
            VALVATOR.gConfigurationClass.CallStatic("setMonitor", gameObject.name);
		}

		void OnDestroy()
		{
            // The cast makes null the whole argument array, which clears the registered monitor.
            VALVATOR.gConfigurationClass.CallStatic("setMonitor", (object[])null);
		}
    }
}
