// Stand-in for the Unity engine: the Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy...).
// There is no Java side: the device's answers are given in native.json, a JSON object of method name -> answer, the one
// in the data folder (Application.persistentDataPath) where there is one, else Resources/native.json (a plain device),
// read at each start. A call (or field read) answers its name's entry as the type it asks for; a string call takes a
// list or object as its JSON text, as the native side hands such data over. A name the file doesn't hold answers the
// type's default (0, false, null strings and arrays); a call that returns a Java object hands back a handle that answers
// the same way, but for the app's cache and files folders, whose paths are the engine's data folders. The one call back
// is the backend configuration's: when the game sets its configuration monitor and native.json holds an entry
// BackendConfiguration, that text reaches the monitor as the message BackendConfiguration on the next frame, as once the
// device has the configuration ("0" ready). Nothing else is called back (no purchase is ever reported). What the game
// tells the native side and asks back later (the consent choices, the country override) is kept, as the device keeps
// it, in the data folder's native.json.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message, string javaStackTrace) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		static int s_ReadAt = -1;
		static JsonObject s_Answers;

		readonly string m_ClassName;

		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

		public void Call(string methodName, params object[] args) { }

		public T Call<T>(string methodName, params object[] args)
		{
			// The app's own folders on the device are the engine's data folders.
			if (methodName == "getPath" || methodName == "getAbsolutePath")
				return (T)(object)(m_ClassName == "getCacheDir" ? Application.temporaryCachePath : m_ClassName == "getFilesDir" ? Application.persistentDataPath : null);
			return Answer<T>(methodName);
		}

		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName);
		public T Get<T>(string fieldName) => Answer<T>(fieldName);
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);
		public void Set<T>(string fieldName, T val) { }
		public IntPtr GetRawObject() => IntPtr.Zero;
		public void Dispose() { }

		public void CallStatic(string methodName, params object[] args)
		{
			// The device keeps what it is told, and answers it back.
			if (methodName == "setGdprConsentProviders")
				Keep(("getGdprConsentProviders", JsonNode.Parse((string)args[0])), ("mustShowGdprConsent", 0));
			else if (methodName == "VALVATOR_saveCountryAndSendEvent")
				Keep(("getCountryCode", (string)args[0]));
			// The configuration monitor hears once the backend's configuration is in, if the device has one.
			else if (methodName == "setMonitor" && m_ClassName == ConfigurationClass && args != null && Answer<string>("BackendConfiguration") is string status)
				EngineStandIn.s_NativeMessages.Add(() => EngineStandIn.SendMessage((string)args[0], "BackendConfiguration", status));
		}

		const string ConfigurationClass = "com.elnerex.o7bridge.CFC";   // the class of VALVATOR.gConfigurationClass

		static string DataFile => Path.Combine(Application.persistentDataPath, "native.json");

		static JsonObject Answers()
		{
			if (s_ReadAt != EngineStandIn.s_Generation)
			{
				string json = File.Exists(DataFile) ? File.ReadAllText(DataFile) : Resources.Load<TextAsset>("native")?.text;
				s_Answers = json != null ? JsonNode.Parse(json).AsObject() : new JsonObject();
				s_ReadAt = EngineStandIn.s_Generation;
			}
			return s_Answers;
		}

		static T Answer<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(name);   // a handle named by the call that made it
			JsonNode answer = Answers()[name];
			if (answer == null)
				return default(T);
			if (typeof(T) == typeof(string) && answer.GetValueKind() != JsonValueKind.String)
				return (T)(object)answer.ToJsonString();
			return answer.Deserialize<T>();
		}

		static void Keep(params (string method, JsonNode answer)[] answers)
		{
			foreach ((string method, JsonNode answer) in answers)
				Answers()[method] = answer;
			File.WriteAllText(DataFile, Answers().ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>A C# object implementing a Java interface; the stand-in never calls its methods.</summary>
	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;

		public AndroidJavaProxy(string javaInterface)
		{
			this.javaInterface = new AndroidJavaClass(javaInterface);
		}
	}

	public static class AndroidJNIHelper
	{
		public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array) => default(ArrayType);
	}
}
