// Stand-in for the Unity engine: Camera, holding its settings and doing the perspective math; it draws nothing
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	[System.Flags]
	public enum DepthTextureMode { None = 0, Depth = 1 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;
		public DepthTextureMode depthTextureMode;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public bool forceIntoRenderTexture;

		/// <summary>The first enabled camera on an active GameObject tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera cam in FindObjectsOfType<Camera>())
					if (cam.enabled && cam.CompareTag("MainCamera"))
						return cam;
				return null;
			}
		}

		/// <summary>The camera being rendered; nothing is ever rendered, so null.</summary>
		public static Camera current { get { return null; } }

		/// <summary>Renders nothing.</summary>
		public void Render() { }

		/// <summary>x and y from 0 to 1 across the view (bottom left is 0,0), z the distance in
		/// front of the camera, from the camera's transform, field of view and aspect.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float aspect = targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;
			float halfHeight = p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(0.5f + p.x / (2f * halfHeight * aspect), 0.5f + p.y / (2f * halfHeight), p.z);
		}
	}

	/// <summary>Low-level drawing; there is nothing to draw on.</summary>
	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
	}

	/// <summary>Screenshots; there is no picture, so no file is written.</summary>
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename, int superSize = 1) { }
	}
}
