// Stand-in for the Unity engine: Rigidbody, holding its settings; nothing is simulated
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum ForceMode { Force = 0, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		/// <summary>The transform's world position.</summary>
		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		/// <summary>No simulation runs, so a force changes nothing.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}
	}
}
