/*
 * Moves a spawned object by a fixed velocity scaled by a curve over the time since spawn, and
 * plays collision effects when it touches tagged colliders.
 */
using UnityEngine;

public class cMovingObject : MonoBehaviour
{
	private Transform m_Transform;
	private cSpawnableObject m_SpawnableObject;
	[HideInInspector]
	public bool m_bActive = true;
	public Vector3 m_Velocity = default(Vector3);
	public AnimationCurve m_SpeedMultiplierCurve;
	private float m_Timer;

	private void Awake()
	{
		m_Transform       = transform;
		m_SpawnableObject = GetComponent<cSpawnableObject>();
	}

	public void Spawn()
	{
		// Movement runs only if the game was in the playing state at spawn; otherwise the object
		// stays still unless m_bActive is set later.
		m_bActive           = (Main.GameManager.m_State == cGameManager.eState.PLAYING);
		m_Timer             = 0.0f;
	}

	private void Update()
	{
		if (m_bActive)
		{
			m_Timer += Time.deltaTime;
			// The curve is sampled at seconds since Spawn, so a curve value of 0.5 halves the
			// velocity at that moment.
			m_Transform.localPosition += (m_Velocity * m_SpeedMultiplierCurve.Evaluate(m_Timer) * Time.deltaTime);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Collision_Indestructable"))
		{
			m_SpawnableObject.PlayAllCollisionEffects();
		}
		else if (other.CompareTag("Collision_Destructable"))
		{
			// For destructable colliders, the effects component is read from the collider's
			// parent, not from the collider itself.
			cFurnitureEffects FurnitureEffects = other.transform.parent.GetComponent<cFurnitureEffects>();
			FurnitureEffects.PlayCollisionEffects();
		}
	}
}
