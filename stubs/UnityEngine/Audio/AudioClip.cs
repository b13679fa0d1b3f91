// Stand-in for the Unity engine: AudioClip, a sound asset that only knows its length
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Length in seconds; an AudioSource playing the clip stops (or loops) after it.</summary>
		public float length;
	}
}
