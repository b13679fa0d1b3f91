// Stand-in for the Unity engine: PlayerPrefs, kept in "playerprefs.json" in the data folder (Application.persistentDataPath).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// The file is read when the prefs are first used and again whenever the data folder has changed; it is
	/// written on every change and on Save. Its form: {"int": {"key": 1}, "string": {"key": "text"}}.
	/// A key holds one type at a time.
	/// </summary>
	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> @int { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> @string { get; set; } = new Dictionary<string, string>();
		}

		private static readonly object s_Lock = new object();
		private static Store s_Store;
		private static string s_Path;

		// The prefs of the current data folder, loaded if that folder is new.
		private static Store Current()
		{
			string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
			if (s_Store == null || path != s_Path)
			{
				s_Path = path;
				s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
			}
			return s_Store;
		}

		public static bool HasKey(string key)
		{
			lock (s_Lock)
			{
				Store store = Current();
				return store.@int.ContainsKey(key) || store.@string.ContainsKey(key);
			}
		}

		public static int GetInt(string key) => GetInt(key, 0);

		public static int GetInt(string key, int defaultValue)
		{
			lock (s_Lock)
				return Current().@int.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			lock (s_Lock)
			{
				Store store = Current();
				store.@string.Remove(key);
				store.@int[key] = value;
				Write();
			}
		}

		public static string GetString(string key) => GetString(key, "");

		public static string GetString(string key, string defaultValue)
		{
			lock (s_Lock)
				return Current().@string.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			lock (s_Lock)
			{
				Store store = Current();
				store.@int.Remove(key);
				store.@string[key] = value;
				Write();
			}
		}

		public static void Save()
		{
			lock (s_Lock)
			{
				Current();
				Write();
			}
		}

		private static void Write()
		{
			File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Store, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}
}
