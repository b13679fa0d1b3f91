// Stand-in for the Unity engine: Input, Touch, TouchPhase and KeyCode. Tests and the host set the state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public enum KeyCode
	{
		None,
		Escape,
		Space,
		P,
		S,
		LeftShift,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// The input state is set by the stand-in methods below (not Unity API), called by tests and the host:
	/// - SetTouches(touches): the touches every frame reports from now on, until set again (SetTouches() clears them).
	///   Each touch's phase is as given: move a finger on by setting it again with the new position and phase.
	/// - SetMouse(position, leftButtonHeld): mousePosition and GetMouseButton(0), until set again.
	/// - PressKey(key), called between frames: GetKeyDown(key) and GetKey(key) are true throughout the next frame
	///   (EngineStandIn.Step), that is while Time.frameCount keeps the value it had at the call.
	/// </summary>
	public static class Input
	{
		private static Touch[] s_Touches = new Touch[0];
		private static Vector3 s_MousePosition;
		private static bool s_MouseHeld;
		private static readonly Dictionary<KeyCode, int> s_KeyFrames = new Dictionary<KeyCode, int>();

		public static bool multiTouchEnabled { get; set; } = true;

		public static int touchCount => s_Touches.Length;
		public static Touch GetTouch(int index) => s_Touches[index];

		public static Vector3 mousePosition => s_MousePosition;
		public static bool GetMouseButton(int button) => button == 0 && s_MouseHeld;

		public static bool GetKey(KeyCode key) => GetKeyDown(key);
		public static bool GetKeyDown(KeyCode key) => s_KeyFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;

		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = (Touch[])touches.Clone();
		}

		public static void SetMouse(Vector3 position, bool leftButtonHeld)
		{
			s_MousePosition = position;
			s_MouseHeld = leftButtonHeld;
		}

		internal static void ResetKeys() => s_KeyFrames.Clear();

		public static void PressKey(KeyCode key)
		{
			s_KeyFrames[key] = Time.frameCount;
		}
	}
}
