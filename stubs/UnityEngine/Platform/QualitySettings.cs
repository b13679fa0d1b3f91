// Stand-in for the Unity engine: QualitySettings and RenderSettings, which hold the values set.
namespace UnityEngine
{
	public static class QualitySettings
	{
		private static int s_Level;

		public static int GetQualityLevel() => s_Level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			s_Level = index;
		}
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
	}
}
