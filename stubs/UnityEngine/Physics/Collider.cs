// Stand-in for the Unity engine: Collider shapes with their world bounds, and Collision; nothing collides by itself
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>The world-space box around the shape.</summary>
		public Bounds bounds { get { return WorldBounds(LocalCenter, LocalSize); } }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }

		// The box around the eight transformed corners of the local box.
		private Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			Vector3 min = Vector3.zero, max = Vector3.zero;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + new Vector3(
					(i & 1) == 0 ? -size.x / 2f : size.x / 2f,
					(i & 2) == 0 ? -size.y / 2f : size.y / 2f,
					(i & 4) == 0 ? -size.z / 2f : size.z / 2f);
				Vector3 p = transform.TransformPoint(corner);
				min = i == 0 ? p : Vector3.Min(min, p);
				max = i == 0 ? p : Vector3.Max(max, p);
			}
			return new Bounds((min + max) / 2f, max - min);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center;
		/// <summary>The axis the capsule runs along: 0 X, 1 Y, 2 Z.</summary>
		public int direction = 1;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize
		{
			get
			{
				float d = radius * 2f, h = Mathf.Max(height, d);
				return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
			}
		}
	}

	/// <summary>What OnCollisionEnter receives. The stand-in never raises it; a test builds one.</summary>
	public class Collision
	{
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
