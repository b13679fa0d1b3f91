// Stand-in for the Unity engine: the Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy...).
// There is no Java side: every call returns the type's default value (0, false, null strings and arrays) and nothing is
// ever called back. A call that returns a Java object (an AndroidJavaObject) hands back a handle that answers the same way.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message, string javaStackTrace) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => Answer<T>();
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>();
		public T Get<T>(string fieldName) => Answer<T>();
		public T GetStatic<T>(string fieldName) => Answer<T>();
		public void Set<T>(string fieldName, T val) { }
		public IntPtr GetRawObject() => IntPtr.Zero;
		public void Dispose() { }

		static T Answer<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default(T);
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
