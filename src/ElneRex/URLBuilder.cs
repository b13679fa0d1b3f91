using System;

namespace ElneRex {
	/// <summary>
	/// Simple wrappers around simple URL parameter inputs, simplifies dealing with the Universal Cross Platform Client's URL manipulations.
	/// </summary>
	internal static class URLBuilder {
		/// <summary>
		/// Open a URL that takes the user to more of our/this developer's apps.
		/// </summary>
		public static void ShowMoreGames () {
			throw new NotSupportedException ("No show more games action provided for this configuration");
		}

		public static string GetAppInStoreURL (FatApp fatApp) {
			throw new NotSupportedException ("No app-in-store URL provided for this configuration");
		}

		public static string GetShareAppURL (FatApp fatApp) {
			throw new NotSupportedException ("No share app URL provided for this configuration");
		}

    }
}
