// Stand-in for the Unity engine: Resources, loading assets from the repository's Resources/ folder
//
// Where: the folder named by the environment variable GAME_RESOURCES, else the first folder "Resources" that sits
// next to a Game.csproj, walking up from the current directory, then from AppContext.BaseDirectory.
// Resources.Load("A/B") reads the first of these files that exists (extensions tried in this order):
//   A/B.prefab   a GameObject tree (a prefab: an asset, not in the scene, gets no messages), as JSON:
//                {"name": "B", "active": true, "tag": "Untagged", "layer": 0 or "UI",
//                 "position": [x,y,z], "rotation": [x,y,z] (Euler degrees), "scale": [x,y,z]   (all local),
//                 "components": [{"$type": "TypeName", "field": value, ...}, ...],
//                 "children": [ {same shape}, ... ]}
//                Every key may be left out (the name defaults to the file's). A "$type": "RectTransform" entry
//                makes the Transform a RectTransform and fills it ("anchoredPosition", "sizeDelta", "pivot").
//   A/B.asset    one object: {"$type": "TypeName", "field": value, ...}; a ScriptableObject type is made by
//                CreateInstance (Awake/OnEnable after its fields are filled), any other Object type by its
//                parameterless constructor.
//   A/B.txt .json .bytes .xml   a TextAsset of the file's bytes.
// TypeName: a class's name, or its full name (Namespace.Outer+Inner) where the short one is ambiguous.
// Fields are the ones the engine serializes (the game's public and fields; for engine
// stand-in types any field, or a property with a setter, by name). Values:
//   numbers, strings, true/false; enums by name ("A, B" for [Flags]) or number;
//   arrays and List<T> as JSON arrays; [Serializable] classes and structs as JSON objects;
//   Vector2/3/4, Color, Rect, Keyframe... (a struct with a constructor of N numbers) as [n1, ..., nN];
//   Quaternion as Euler degrees [x,y,z] (or [x,y,z,w]); AnimationCurve as an array of keys [[time, value], ...];
//   {"$asset": "Path/In/Resources"} another asset ("$type": "Comp" takes that component of a prefab's root);
//   {"$path": "Child/Sub", "$type": "Comp"} an object of the same prefab ("" is the root; no $type: the
//   GameObject, or the field's component type);
//   {"$type": "TypeName", fields...} an object of that type (e.g. the StateMachineBehaviours of a state).
// Loaded assets are cached per file (the same object each time). A missing asset is null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_Extensions = { ".prefab", ".asset", ".txt", ".json", ".bytes", ".xml" };
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		/// <summary>The Resources folder (see the top of this file), or null.</summary>
		internal static string Root()
		{
			string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			if (!string.IsNullOrEmpty(env))
				return env;
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.csproj")) && Directory.Exists(Path.Combine(d.FullName, "Resources")))
						return Path.Combine(d.FullName, "Resources");
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string root = Root();
			if (root == null)
				return null;
			foreach (string ext in s_Extensions)
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file))
				{
					Object asset = AsType(LoadFile(file), systemTypeInstance);
					if (asset != null)
						return asset;
				}
			}
			return null;
		}

		/// <summary>The asset as the type asked for: itself, or the component of a prefab's root.</summary>
		static Object AsType(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
				return asset;
			GameObject go = asset as GameObject;
			if (go != null && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
				return go.GetComponent(type);
			return null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

		/// <summary>Every asset in the folder and its subfolders (or the one asset at the path).</summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string root = Root();
			if (root == null)
				return found.ToArray();
			string dir = Path.Combine(root, path);
			List<string> files = new List<string>();
			if (Directory.Exists(dir))
				files.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			else
				foreach (string ext in s_Extensions)
					files.Add(dir + ext);
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files)
				if (Array.IndexOf(s_Extensions, Path.GetExtension(file)) >= 0 && File.Exists(file))
				{
					Object asset = AsType(LoadFile(file), systemTypeInstance);
					if (asset != null)
						found.Add(asset);
				}
			return found.ToArray();
		}

		/// <summary>Loads at once; the request is done.</summary>
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { m_Asset = Load(path, type), m_IsDone = true }; }

		/// <summary>Forgets the asset: the next Load reads its file again.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> e in new List<KeyValuePair<string, Object>>(s_Cache))
				if (ReferenceEquals(e.Value, assetToUnload))
					s_Cache.Remove(e.Key);
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_IsDone = true }; }

		internal static void ClearCache() { s_Cache.Clear(); }

		static Object LoadFile(string file)
		{
			string key = Path.GetFullPath(file);
			Object asset;
			if (s_Cache.TryGetValue(key, out asset) && asset)
				return asset;
			string name = Path.GetFileNameWithoutExtension(file);
			string ext = Path.GetExtension(file);
			if (ext != ".prefab" && ext != ".asset")
			{
				asset = new TextAsset(File.ReadAllBytes(file));
				asset.name = name;
				s_Cache[key] = asset;
				return asset;
			}
			try
			{
				return StandInJson.LoadAssetFile(file, name, ext == ".prefab", o => s_Cache[key] = o);
			}
			catch (Exception e)
			{
				s_Cache.Remove(key);
				throw new InvalidDataException("Resources: can't read " + file + ": " + e.Message, e);
			}
		}
	}
}
