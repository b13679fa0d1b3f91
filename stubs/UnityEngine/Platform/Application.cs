// Stand-in for the Unity engine: Application (an Android phone; data folder from GAME_DATA_DIR), RuntimePlatform, SystemLanguage.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		IPhonePlayer,
		Android,
	}

	public enum SystemLanguage
	{
		Afrikaans,
		Arabic,
		Basque,
		Catalan,
		Chinese,
		English,
		French,
		German,
		Italian,
		Japanese,
		Korean,
		Portuguese,
		Russian,
		Spanish,
		Turkish,
		ChineseSimplified,
		ChineseTraditional,
		Unknown,
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Raised by every Debug.Log* call.</summary>
		public static event LogCallback logMessageReceived;

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		/// <summary>
		/// The data folder: the one named by the environment variable GAME_DATA_DIR (read on every call), else a
		/// "GameData" folder under the system temp folder. Created when asked for.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Path.GetTempPath(), "GameData");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>The "cache" folder inside the data folder.</summary>
		public static string temporaryCachePath
		{
			get
			{
				string dir = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>The folder the program runs from.</summary>
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

		public static bool isMobilePlatform => true;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static string productName => "Game";
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>There is no browser: the URL is logged.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}
	}
}
