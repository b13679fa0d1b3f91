/*
 * Grows the object from m_StartScale toward m_TargetScale over m_fExpandTime each time it is
 * enabled, with the curve shaping the growth, then deactivates it; any trigger it touches that is
 * tagged destructable plays its parent's furniture collision effects.
 */
using UnityEngine;

public class cExpandableHazard : MonoBehaviour 
{
	private Transform m_Transform;
	public float m_fExpandTime = 1.0f;
	private Vector3 m_Scale = new Vector3();
	public Vector3 m_StartScale;
	public Vector3 m_TargetScale;
	public AnimationCurve m_ScaleMultiplier;
	private float m_fExpandTimer;
	private float m_fNormalisedTimer;

	private void Awake()
	{
		m_Transform = transform;
	}

	private void OnEnable()
	{
		// Resetting here makes each re-enable replay the expansion from the start scale.
		m_fExpandTimer = 0.0f;
		m_fNormalisedTimer = 0.0f;
		m_Scale = m_StartScale;
		m_Transform.localScale = m_Scale;
	}

	private void Update()
	{
		//timer
		m_fExpandTimer += Time.deltaTime;
		// Clamped to 0..1, so with an expand time of 2 and 1 second elapsed the curve is sampled
		// at 0.5.
		m_fNormalisedTimer = Mathf.InverseLerp(0.0f, m_fExpandTime, m_fExpandTimer);
		
		//get multiplier
		float fMultiplier = m_ScaleMultiplier.Evaluate(m_fNormalisedTimer);
		
		//set scale
		m_Scale.x = Mathf.Lerp(m_StartScale.x, m_TargetScale.x, fMultiplier);
		m_Scale.y = Mathf.Lerp(m_StartScale.y, m_TargetScale.y, fMultiplier);
		m_Scale.z = Mathf.Lerp(m_StartScale.z, m_TargetScale.z, fMultiplier);
		m_Transform.localScale = m_Scale;

		//has the expand time passed
		if(m_fExpandTimer >= m_fExpandTime)
			gameObject.SetActive(false);
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Collision_Destructable"))
		{
			// The effects component is looked up on the collider's parent, not the collider
			// itself.
			cFurnitureEffects Furniture = other.transform.parent.GetComponent<cFurnitureEffects>();
			Furniture.PlayCollisionEffects();
		}
	}
}
