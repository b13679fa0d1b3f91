/*
 * Scrolls a water material's waves every frame, in the editor as well as in play. It reads a speed
 * vector and a wave scale from the renderer's shared material, scales the speed by Time.time/20
 * times the scale, wraps each component into [0,1) and writes the result back as _WaveOffset.
 */
using UnityEngine;

namespace VacuumShaders.CurvedWorld.Water
{
	[AddComponentMenu ("VacuumShaders/Curved World/Water/WaterBasic")]
	[ExecuteInEditMode]
	public class WaterBasic : MonoBehaviour
	{
		void Update()
		{
			Renderer r = GetComponent<Renderer>();
			if(!r)
				return;

			Material m = r.sharedMaterial;
			if(!m)
				return;

			Vector4 speed = m.GetVector("WaveSpeed");
			float scale = m.GetFloat("_WaveScale");

			float t = Time.time / 20.0f;

			Vector4 offset = speed * (t * scale);
			// Wrapping keeps the offset small as time grows; for example, an x of 2.3 becomes 0.3,
			// the same position in a repeating texture.
			Vector4 offsetClamped = new Vector4(Mathf.Repeat(offset.x, 1.0f), Mathf.Repeat(offset.y, 1.0f),
				Mathf.Repeat(offset.z, 1.0f), Mathf.Repeat(offset.w, 1.0f));

			m.SetVector ("_WaveOffset", offsetClamped);
		}
	}
}
