using UnityEngine;

[RequireComponent (typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// One-time setup; turning the component off stops further per-frame calls.
		enabled = false;

		// optimization: no effect with desktop shaders in low quality
		if (Main.QualityManager.GetQualityLevel() == cQualityManager.eQuality.LOW) {
			return;
		}

		Set ();
	}

	void Set () {
		// Leaves any mode already set by other code, such as depth-normals, untouched.
		if (GetComponent<Camera> ().depthTextureMode == DepthTextureMode.None) {
			GetComponent<Camera> ().depthTextureMode = DepthTextureMode.Depth;
		}
	}

}
