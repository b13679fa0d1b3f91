namespace ElneRex
{
	/// <summary>
	/// Android settings of the FatApp bridge.
	/// </summary>
	public static class FatApp_AndroidConfig
	{
		/// <summary>
		/// Resource name (res/xml, without extension) of the FileProvider paths file that exposes the
		/// cache's "images" folder, where FatApp_AndroidJava.ShowShareSheet writes the shared
		/// screenshot. The share sheet attaches the image only through a provider declaring it.
		/// </summary>
		public const string ShareSheetProviderPathsXML = "fatapp_share_sheet_paths";
	}
}
