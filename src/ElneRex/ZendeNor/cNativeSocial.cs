namespace ElneRex.ZendeNor
{
	/// <summary>
	/// Locator for the platform's social back end. It stays empty until a back end registers
	/// itself; callers check AgentSet (or hide their buttons with cDisableWithoutNativeSocial).
	/// </summary>
	public static class cNativeSocial
	{
		public static NativeSocialAgent Agent { get; set; }

		public static bool AgentSet
		{
			get { return Agent != null; }
		}
	}
}
