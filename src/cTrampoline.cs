/*
 * Gives the landing height on a trampoline as the top of its sphere collider: y 2, center 0.5 and
 * radius 1 give 3.5.
 */
using UnityEngine;

public class cTrampoline : MonoBehaviour
{
	protected SphereCollider m_SphereCollider;

	public virtual void Awake()
	{
		m_SphereCollider = GetComponent<SphereCollider>();
	}

	public float GetLandHeight()
	{
		return transform.position.y + m_SphereCollider.center.y + m_SphereCollider.radius;
	}
}
