/*
 * Animates one pickup from a source point to a destination, then reports it to the pickup manager
 * and deactivates itself. Spawn arms it, and Update drives a timed state machine: delay, scatter
 * to a random point near the source while scaling along curves, pause, then fly to the destination
 * with curve-shaped bends. Awake caches the child renderers and UI graphics, and it must run
 * before Spawn or SetVisible, which both loop over those arrays. Visibility of every cached
 * component is switched together, and only when it changes unless forced.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;

public class cPickup : MonoBehaviour
{
	private void Awake()
	{
		this.m_Renderers = base.GetComponentsInChildren<Renderer>(true);
		this.m_Graphics = base.GetComponentsInChildren<Graphic>(true);
		this.m_RectTransform = base.GetComponent<RectTransform>();
		// Forced because m_bVisible starts false, so a non-forced call to hide would be skipped
		// and the renderers would stay enabled.
		this.SetVisible(false, true);
		// No event is sent here, so the idle pickup sits inactive in the DEAD state until Spawn
		// reactivates it.
		this.Kill(false);
	}

	private void Update()
	{
		this.m_fTimer += Time.deltaTime;
		// The state is compared in nested branches in the order DELAY (0), EXPLODE (1), WAIT (2),
		// FLIGHT (3). DEAD matches none of them, so nothing moves.
		long state = (long)this.m_State;
		if (state != 0L)
		{
			if (state != 1L)
			{
				if (state != 2L)
				{
					if (state == 3L)
					{
						if (this.m_fTimer >= this.m_fFlightTime)
						{
							this.Kill(true);
						}
						else
						{
							// Example: a timer of 0.25 with a flight time of 0.5 gives t = 0.5.
							// The movement curve remaps t to t2, and both the straight lerp and
							// the X/Y bend offsets use t2, while scale uses t directly.
							float t = Mathf.Clamp01(this.m_fTimer / this.m_fFlightTime);
							float t2 = this.m_FlightMovementCurve.Evaluate(t);
							Vector3 zero = Vector3.zero;
							zero.x = this.m_XBend.Evaluate(t2);
							zero.y = this.m_YBend.Evaluate(t2);
							zero.z = 0f;
							Vector3 b = Vector3.Lerp(this.m_ExplodePosition, this.m_DestPosition, t2);
							this.m_RectTransform.position = b + zero;
							t2 = this.m_FlightScaleCurve.Evaluate(t);
							float num = Mathf.Lerp(this.m_fExplodeScale, this.m_fFlightScale, t2);
							Vector3 localScale = new Vector3(num, num, num);
							this.m_RectTransform.localScale = localScale;
						}
					}
				}
				else if (this.m_fTimer >= this.m_fWaitTime)
				{
					this.m_State = cPickup.eState.FLIGHT;
					// Subtracting instead of zeroing carries frame overshoot forward: a timer of
					// 1.1 with a wait of 1.0 starts the flight at 0.1.
					this.m_fTimer -= this.m_fWaitTime;
				}
			}
			else if (this.m_fTimer >= this.m_fExplodeTime)
			{
				// Snaps to the exact end pose, because the last interpolated frame usually stops
				// short of t = 1.
				this.m_RectTransform.localScale = new Vector3(this.m_fExplodeScale, this.m_fExplodeScale, this.m_fExplodeScale);
				this.m_RectTransform.position = this.m_ExplodePosition;
				this.m_State = cPickup.eState.WAIT;
				this.m_fTimer -= this.m_fExplodeTime;
			}
			else
			{
				float t3 = Mathf.Clamp01(this.m_fTimer / this.m_fExplodeTime);
				float t4 = this.m_ExplodeMovementCurve.Evaluate(t3);
				Vector3 position = Vector3.Lerp(this.m_SourcePosition, this.m_ExplodePosition, t4);
				this.m_RectTransform.position = position;
				t4 = this.m_ExplodeScaleCurve.Evaluate(t3);
				float num2 = Mathf.Lerp(this.m_fStartScale, this.m_fExplodeScale, t4);
				Vector3 localScale2 = new Vector3(num2, num2, num2);
				this.m_RectTransform.localScale = localScale2;
			}
		}
		else if (this.m_fTimer >= this.m_fDelayTime)
		{
			this.m_State = cPickup.eState.EXPLODE;
			this.m_fTimer -= this.m_fDelayTime;
		}
		// Relies on the enum order, so EXPLODE, WAIT and FLIGHT are shown while DELAY and DEAD are
		// hidden. A Kill earlier in this frame sets DEAD, so the pickup hides here.
		if (this.m_State >= cPickup.eState.EXPLODE && this.m_State <= cPickup.eState.FLIGHT)
		{
			if (this.m_Rotate)
			{
				Vector3 localEulerAngles = this.m_RectTransform.localEulerAngles;
				localEulerAngles.y += this.m_RotateSpeed * Time.deltaTime;
				this.m_RectTransform.localEulerAngles = localEulerAngles;
			}
			this.SetVisible(true, false);
		}
		else
		{
			this.SetVisible(false, false);
		}
	}

	public void Spawn(Vector3 sourcePosition, Vector3 destPosition, float fDelayTime, float fExplodeTime, float fWaitTime, int nPerPickup, bool bWorld, bool bFirst)
	{
		base.gameObject.SetActive(true);
		this.SetVisible(false, false);
		if (this.m_Rotate)
		{
			this.m_RectTransform.localEulerAngles = new Vector3(0f, UnityEngine.Random.Range(0f, 360f), 0f);
		}
		// With bWorld the source goes to anchoredPosition, so only its x and y are used. Either
		// way, m_SourcePosition is read back as the resulting world position.
		if (bWorld)
		{
			this.m_RectTransform.anchoredPosition = sourcePosition;
		}
		else
		{
			this.m_RectTransform.position = sourcePosition;
		}
		this.m_SourcePosition = this.m_RectTransform.position;
		this.m_DestPosition = destPosition;
		Vector2 vector = UnityEngine.Random.insideUnitCircle * this.m_fExplodeRadius;
		// The scatter offset is applied only in x and y, so the explode point keeps the source
		// depth.
		this.m_ExplodePosition = new Vector3(this.m_SourcePosition.x + vector.x, this.m_SourcePosition.y + vector.y, this.m_SourcePosition.z);
		this.m_fDelayTime = fDelayTime;
		this.m_fExplodeTime = fExplodeTime;
		this.m_fWaitTime = fWaitTime;
		this.m_nPerPickup = nPerPickup;
		this.m_bFirst = bFirst;
		this.m_State = cPickup.eState.DELAY;
		this.m_fTimer = 0f;
	}

	public void OverwriteImage(Sprite overwriteSprite)
	{
		if (this.m_OverwriteImage != null && overwriteSprite != null)
		{
			this.m_OverwriteImage.sprite = overwriteSprite;
		}
	}

	private void SetVisible(bool bValue, bool bForce = false)
	{
		if (this.m_bVisible != bValue || bForce)
		{
			int num = this.m_Renderers.Length;
			for (int i = 0; i < num; i++)
			{
				this.m_Renderers[i].enabled = bValue;
			}
			num = this.m_Graphics.Length;
			for (int j = 0; j < num; j++)
			{
				this.m_Graphics[j].enabled = bValue;
			}
			this.m_bVisible = bValue;
		}
	}

	private void Kill(bool bSendEvent)
	{
		if (bSendEvent)
		{
			// Passes the destination, type, per-pickup amount and first flag set by Spawn and by
			// the manager-assigned fields.
			Main.PickupManager.PickupKilled(this.m_PickupDestination, this.m_PickupType, this.m_nPerPickup, this.m_bFirst);
		}
		base.gameObject.SetActive(false);
		this.SetVisible(false, false);
		this.m_State = cPickup.eState.DEAD;
	}

	[HideInInspector]
	public cPickupManager.ePickupDestination m_PickupDestination;

	[HideInInspector]
	public cPickupManager.ePickupType m_PickupType;

	[HideInInspector]
	public RectTransform m_RectTransform;

	[HideInInspector]
	public cPickup.eState m_State;

	public Transform m_ParticleParent;

	public Image m_OverwriteImage;

	public float m_RotateSpeed;

	public bool m_Rotate;

	private Renderer[] m_Renderers;

	private Graphic[] m_Graphics;

	[Header("Explode")]
	public float m_fStartScale;

	public AnimationCurve m_ExplodeMovementCurve;

	public AnimationCurve m_ExplodeScaleCurve;

	public float m_fExplodeRadius;

	public float m_fExplodeScale;

	[Header("Flight")]
	public AnimationCurve m_FlightMovementCurve;

	public AnimationCurve m_FlightScaleCurve;

	public float m_fFlightScale;

	public float m_fFlightTime;

	[Header("Bends")]
	public AnimationCurve m_XBend;

	public AnimationCurve m_YBend;

	private Vector3 m_SourcePosition;

	private Vector3 m_ExplodePosition;

	private Vector3 m_DestPosition;

	private float m_fDelayTime;

	private float m_fExplodeTime;

	private float m_fWaitTime;

	private int m_nPerPickup;

	private bool m_bFirst;

	private bool m_bVisible;

	private float m_fTimer;

	public enum eState
	{
		DELAY,
		EXPLODE,
		WAIT,
		FLIGHT,
		DEAD
	}
}
