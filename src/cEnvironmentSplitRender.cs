using UnityEngine;

/// <summary>
/// Marks an environment part whose rendering is split into an ocean mesh and a shallow water mesh.
/// </summary>
public class cEnvironmentSplitRender : MonoBehaviour
{
	/// <summary>
	/// The mesh for this environment part, part of the ocean.
	/// </summary>
	public Mesh m_OceanMesh;

	/// <summary>
	/// The mesh for this environment part, part of the shallow water.
	/// </summary>
	public Mesh m_ShallowsMesh;
}
