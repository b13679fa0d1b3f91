// Stand-in for the Unity engine: Debug and LogType. Messages go to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception,
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		/// <summary>
		/// The context argument is dropped here, unlike Unity, where it ties the console message to
		/// that object so it can be selected from the editor console.
		/// </summary>
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

		public static void LogException(Exception exception) => LogException(exception, null);

		public static void LogException(Exception exception, Object context)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			Console.Error.WriteLine("[Exception] " + exception);
			Application.RaiseLogMessage(condition, exception.StackTrace ?? "", LogType.Exception);
		}

		private static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log)
				Console.Out.WriteLine(text);
			else if (type == LogType.Warning)
				Console.Out.WriteLine("[Warning] " + text);
			else
				Console.Error.WriteLine("[" + type + "] " + text);
			Application.RaiseLogMessage(text, "", type);
		}
	}
}
