// Stand-in for the Unity engine: Mesh (a named asset with no geometry), MeshFilter and LODGroup
namespace UnityEngine
{
	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class LODGroup : Component { }
}
