/*
 * Turns a native backend-configuration message into either a ready callback or an error callback.
 */
using System;

using UnityEngine;

namespace PrilaNia {
	public abstract class cConfigurationStatus : MonoBehaviour {
		public System.Action onBackendConfigurationReady = delegate {};
		public System.Action onBackendConfigurationError = delegate {};
	
		private void BackendConfiguration(string message) {
			// Only a leading '0' means ready, and an empty string throws.
			if (message[0] == '0') {
				onBackendConfigurationReady();
			} else {
				onBackendConfigurationError();
			}
		}
	}
}
