// Stand-in for the Unity engine: TouchScreenKeyboard, the soft keyboard, which tests and the host type into and close.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		OneTimeCode,
	}

	/// <summary>
	/// Open returns a keyboard whose text, done and active a test or the host sets, as the player would; LastOpened
	/// (not Unity API) is the keyboard Open returned last.
	/// </summary>
	public class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }
		public static TouchScreenKeyboard LastOpened { get; private set; }

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
			bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false)
		{
			LastOpened = new TouchScreenKeyboard { text = text, active = true };
			return LastOpened;
		}
	}
}
