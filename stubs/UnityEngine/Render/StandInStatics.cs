// Stand-in for the Unity engine: puts the audio, render and physics statics back to their start values (for EngineStandIn.Reset)
namespace UnityEngine
{
	internal static class StandInStatics
	{
		internal static void Reset()
		{
			AudioListener.pause = false;
			RenderTexture.active = null;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
		}
	}
}
