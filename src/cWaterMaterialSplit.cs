using UnityEngine;

/// <summary>
/// Holds the two ocean materials: the pre-rendered image material, whose texture offset
/// cPhasedRender steps with the camera, and the plain live material. It swaps an ocean mesh
/// (a cEnvironmentSplitRender part) between them.
/// </summary>
public class cWaterMaterialSplit : MonoBehaviour
{
	public Material m_ImageMaterial;
	public Material m_PlainMaterial;

	void Awake()
	{
		Main.WaterMaterialSplit = this;
		Main.ClassInitialised(this);
	}

	/// <summary>
	/// Returns the shared image material, so one offset moves every ocean segment.
	/// </summary>
	public Material SubstituteImageMaterial(MeshRenderer meshRenderer)
	{
		meshRenderer.sharedMaterial = m_ImageMaterial;
		return m_ImageMaterial;
	}

	public void SubstitutePlainMaterial(MeshRenderer meshRenderer)
	{
		meshRenderer.sharedMaterial = m_PlainMaterial;
	}
}
