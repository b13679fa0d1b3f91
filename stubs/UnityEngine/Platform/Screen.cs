// Stand-in for the Unity engine: Screen and Resolution. A 1080x1920 portrait phone display at 60 Hz.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public static class Screen
	{
		/// <summary>The size the game renders at: the display's size until SetResolution changes it.</summary>
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static bool fullScreen { get; set; } = true;
		public static float dpi => 424f;

		/// <summary>The display's own resolution, which SetResolution does not change.</summary>
		public static Resolution currentResolution => new Resolution { width = 1080, height = 1920, refreshRate = 60 };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			SetResolution(width, height, fullscreen);
		}
	}
}
