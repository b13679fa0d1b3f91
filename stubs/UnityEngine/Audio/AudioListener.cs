// Stand-in for the Unity engine: AudioListener, the ears of the scene; pause halts every AudioSource
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		/// <summary>While true no AudioSource advances its playback time.</summary>
		public static bool pause;
	}
}
