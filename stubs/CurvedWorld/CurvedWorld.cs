// Stand-in for the Curved World asset: the bend controller and the eagle-eye view hold their values (no rendering).
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
	public class CurvedWorld_Controller : MonoBehaviour
	{
		public Vector2 bendSize;
		public Vector2 bendBias;

		public void SetBend(Vector2 value)
		{
			bendSize = value;
		}

		public void SetBias(Vector2 value)
		{
			bendBias = value;
		}
	}

	public class CurvedWorld_EagleEye
	{
		static readonly CurvedWorld_EagleEye s_Instance = new CurvedWorld_EagleEye();

		public static CurvedWorld_EagleEye get
		{
			get { return s_Instance; }
		}

		public float fieldOfView = 60f;
	}
}
