using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of the spawned environment segments and, while the prerendered ocean is enabled,
/// animates the ocean image and shows or hides the barriers depending on the camera position.
/// </summary>
public class cPhasedRender
{

	// Ocean Image-cycle settings

	/// <summary>
	/// Number of frames in the looped water animation
	/// </summary>
	private const int NumOceanSteps = 16;

    // how long is 1 cycle of the ocean (sec)
    private const float OceanInterval = 10f;

	// The distance along Z between steps:
	private const float OceanStepDistance = 0.625f;

    private Material m_OceanImageMaterial;
    private bool m_PrerenderedOceanEnable;

    private const float OceanStartZ = -11.3f;
    private const float OceanBarrierAppearanceZ = 3.8f;
    private const float OceanBarrierZBias = -5.8875f;

	public const int EnvironmentLayer = 8;
	public const int InPhaseLiveLayer = 27;
	public const int OutOfPhaseLiveLayer = 28;
	public const int MaxPhaseTags = 16;

    private class cPhaseTag 
    {
        public cSpawnableObject m_Object;
        public MeshRenderer[] m_Barriers;
    }

    /// <summary>
    /// Tags move between the free pool and the active queue. Despawn frees the oldest tag, so
    /// environments must despawn in spawn order.
    /// </summary>
    private Queue<cPhaseTag>
        m_PhasedEnvironmentTags = new Queue<cPhaseTag>(),
        m_FreePhaseTags = new Queue<cPhaseTag>();

    /// <summary>
	/// Prepares the pool of free phase tags.
    /// </summary>
	public cPhasedRender(Camera camera)
	{
        // Makes a fixed pool of 16 tags. A 17th active environment would make Dequeue on the empty
        // pool throw.
        for (int i = 1; i <= MaxPhaseTags; i++)
        {
            cPhaseTag _tag = new cPhaseTag();

            m_FreePhaseTags.Enqueue(_tag);
        }
	}

    /// <summary>
	/// Called typically when the ground spawner (or some other spawner) has 
	/// activated an environment "segment":
	/// Tracks the environment and applies the prerendered ocean modifications if enabled.
	/// </summary>
    public void OnSpawnEnvironment(cSpawnableObject environment)
	{
        cPhaseTag _tag = m_FreePhaseTags.Dequeue();
        _tag.m_Object = environment;

        if (m_PrerenderedOceanEnable)
        {
            ApplyPrerenderedOceanModifications(_tag);
        }

        m_PhasedEnvironmentTags.Enqueue(_tag);
	}
	
	/// <summary>
    /// Occurs when the ground spawner (typically) "removes" an environment on the terrain.
	/// Removes the prerendered ocean modifications if enabled and frees the oldest tracked tag.
	/// </summary>
	public void OnDespawnEnvironment(cSpawnableObject environment)
	{
        // Ignores the argument and frees the oldest tracked tag.
        cPhaseTag _tag = m_PhasedEnvironmentTags.Dequeue();

        if (m_PrerenderedOceanEnable)
        {
            RemovePrerenderedOceanModifications(_tag);
        }

        // reset for future use
        _tag.m_Object = null;

        m_FreePhaseTags.Enqueue(_tag);
	}

    /// <summary>
    /// Controls whether or not the environment added to this render queue will have modifications specific
    /// to the prerendered version of the ocean.
    /// </summary>
    /// <param name="enable">
    /// Whether the prerendered ocean modifications should be applied.
    /// </param>
    public void SetPrerenderedOceanEnable(bool enable)
    {
        if (m_PrerenderedOceanEnable != enable)
        {
            if (enable)
            {
                int _tagCount = m_PhasedEnvironmentTags.Count;

                // Rotates the whole queue once, so every tag is modified and the order is kept.
                for (int i = 0; i < _tagCount; i++)
                {
                    cPhaseTag _tag = m_PhasedEnvironmentTags.Dequeue();
                    ApplyPrerenderedOceanModifications(_tag);
                    m_PhasedEnvironmentTags.Enqueue(_tag);
                }
            }
            else
            {
                int _tagCount = m_PhasedEnvironmentTags.Count;

                for (int i = 0; i < _tagCount; i++)
                {
                    cPhaseTag _tag = m_PhasedEnvironmentTags.Dequeue();
                    RemovePrerenderedOceanModifications(_tag);
                    m_PhasedEnvironmentTags.Enqueue(_tag);
                }

                // The material is dropped so LateUpdate stops offsetting it until the ocean is
                // applied again.
                this.m_OceanImageMaterial = null;
            }

            m_PrerenderedOceanEnable = enable;
        }
    }

	/// <summary>
	/// This method is used to go through all known environment segments, applying custom
	/// logic-based changes to certain specific elements of the environment,
	/// like the ocean segment's animated water texture.
	/// </summary>
    public void LateUpdate(cCamera holder)
    {
        if (this.m_PrerenderedOceanEnable)
        {
            // Calmer-water "Prerender" Technique

            Transform _cameraTransform = holder.m_CameraTransform;
            // Camera Z relative to the origin, taken from the parent's local Z plus the camera's
            // local Z.
            float _cameraDistFromOrigin = _cameraTransform.parent.localPosition.z + _cameraTransform.localPosition.z;

            float _startZ = OceanStartZ;
            // Snaps the camera to the nearest 0.625 step from -11.3. For example, Z = -5.05 gives
            // step 10 and an exact Z of -5.05.
            float _currentStep = Mathf.Round((_cameraDistFromOrigin - _startZ) / OceanStepDistance);
            float _exactStepZ = _startZ + (_currentStep * OceanStepDistance);
            if (this.m_OceanImageMaterial != null)
            {
                // Step modulo 16, floored so it works for negative steps. Step 18 gives beat 2 and
                // an offset of 0.125, and step -1 gives beat 15.
                float _waveIndex = Mathf.Floor((_currentStep) / NumOceanSteps);
                float _beatIndex = _currentStep - _waveIndex * NumOceanSteps;
                float _offset = _beatIndex / NumOceanSteps;
                this.m_OceanImageMaterial.SetTextureOffset("_MainTex", new Vector2(_offset, 0));
            }

            // Barriers show only below the snapped Z plus the bias plus 30 units.
            float _barrierZ = _exactStepZ + OceanBarrierZBias;

            for (int i = 0, count = m_PhasedEnvironmentTags.Count; i < count; i++)
            {
                cPhaseTag _tag = this.m_PhasedEnvironmentTags.Dequeue();
                UpdateLiveBarrierVisibility(_tag, _barrierZ);
                this.m_PhasedEnvironmentTags.Enqueue(_tag);
            }
        }
    }

    /// <summary>
    /// Substitutes the image material on the "ocean" mesh, 
    /// so that we can alter an offset for this material in the late update function.
	/// Also, finds all barrier meshes that are inside of the environment containter and caches
	/// them for quick visibility checks.
    /// </summary>
    private void ApplyPrerenderedOceanModifications(cPhaseTag tag)
    {
        Transform _rootTransform = tag.m_Object.transform;
		// Barriers are found by a fixed child path. If the path is missing, the list is empty
		// rather than null.
		Transform _environmentBarriersTransform = _rootTransform.Find("EnvironmentDressing/Barriers");
		tag.m_Barriers =
			_environmentBarriersTransform == null
				? new MeshRenderer[0]
				: _environmentBarriersTransform.GetComponentsInChildren<MeshRenderer>();

		cEnvironmentSplitRender[] _splitRenderParts = tag.m_Object.GetComponentsInChildren<cEnvironmentSplitRender>();
		for (int i = 0, count = _splitRenderParts.Length; i < count; i++)
		{
			cEnvironmentSplitRender _splitRender = _splitRenderParts[i];
			// Only the mesh named "water_ocean" gets the animated material. The last match decides
			// the shared material.
			if (_splitRender.GetComponent<MeshFilter>().sharedMesh.name == "water_ocean")
			{
				this.m_OceanImageMaterial = Main.WaterMaterialSplit.SubstituteImageMaterial(_splitRender.GetComponent<MeshRenderer>());
			}
		}
    }

    /// <summary>
	/// Re-enables all cached barriers and restores the plain material on the ocean segment when
	/// the environment is being cleared (despawned).
    /// </summary>
    private void RemovePrerenderedOceanModifications(cPhaseTag tag)
    {
		MeshRenderer[] _barriers = tag.m_Barriers;
		for (int i = 0, count = _barriers.Length; i < count; i++)
        {
			_barriers[i].enabled = true;
        }
        cEnvironmentSplitRender[] _splitRenderParts = tag.m_Object.GetComponentsInChildren<cEnvironmentSplitRender>();
		for (int i = 0, count = _splitRenderParts.Length; i < count; i++)
		{
			cEnvironmentSplitRender _splitRender = _splitRenderParts[i];
			if (_splitRender.GetComponent<MeshFilter>().sharedMesh.name == "water_ocean")
			{
				Main.WaterMaterialSplit.SubstitutePlainMaterial(_splitRender.GetComponent<MeshRenderer>());
			}
		}

		// Null marks the modifications as removed. LateUpdate only runs while the ocean is
		// enabled, when the tags have barriers set.
		tag.m_Barriers = null;
	}

	/// <summary>
	/// Enables only the barriers that lie closer than the live render distance beyond the given Z coordinate.
	/// </summary>
	/// <param name="tag">The class that pair together the barriers</param>
    /// <param name="startZ"> The Z coord from which the live render distance is measured. </param>
	private void UpdateLiveBarrierVisibility(cPhaseTag tag, float startZ)
	{
		MeshRenderer[] _barriers = tag.m_Barriers;
		for (int i = 0, count = _barriers.Length; i < count; i++)
		{
			float _barrierZ = _barriers[i].transform.position.z;
            bool _shouldRenderBarrier = _barrierZ < (startZ + m_BarrierLiveRenderDistance);
			bool _barrierWasEnabled = _barriers[i].enabled;

			// Only writes when the state changes, which avoids redundant enabled toggles.
			if (_barrierWasEnabled != _shouldRenderBarrier)
			{
				_barriers[i].enabled = _shouldRenderBarrier;
			}
		}
	}

	/// <summary>
	/// Performs a non-permanent change to the target transform:
	/// Combines the sources local rotation and position with all local rotations and positions of
	/// it's upward parents below (but not including) the provided container transform.
	/// By comibining the transforms, we can modify the transform more easily after.
	/// </summary>
	/// <param name="target">The target transform</param>
	/// <param name="source">The source (used to combine the transform</param>
	/// <param name="container">The bottom-most boundary (not combined), typically the root point of the rendered environment.</param>
	private void CombineTransforms(Transform target, Transform source, Transform container)
	{
		Quaternion _rotation = source.localRotation;
		Vector3 _position = source.localPosition;

		Transform _parent = source.parent;
		// Walks up to the container. A container that is not an ancestor would end in a null
		// reference.
		while (_parent != container)
		{
			_rotation = _parent.localRotation * _rotation;
			// Composes parent transforms without scale, so it is only correct for unscaled
			// parents.
			_position = _parent.localRotation * _position + _parent.localPosition;

			_parent = _parent.parent;
        }

		target.localRotation = _rotation;
		target.localPosition = _position;
	}

    /// <summary>
    /// Distance beyond the barrier start Z within which barriers are rendered.
    /// </summary>
    private const float m_BarrierLiveRenderDistance = 30;
}
