/*
 * Drives a biplane's wing visuals: the trigger methods fire animator triggers by cached hash, and
 * the material methods write one float to every child mesh renderer's material. Awake must run
 * before any of them, since it caches the animator, renderers and shader property IDs they use.
 */
using UnityEngine;

public class cBiplaneWings : MonoBehaviour
{
    private Animator                    	m_Animator;
	private Renderer[] 						m_Renderers;						//!< Meshrenderers for the biplane
	private int 							m_nRenderersLength;					//!< Length of renderer array
	private int 							m_OpacityPropertyID;				//!< Property id for the opacity property
	private int 							m_WhitenessPropertyID;				//!< Property id for the whiteness property
	/// <summary>
	/// Hashed once per instance so each SetTrigger call skips a string lookup.
	/// </summary>
	private readonly int					ANIM_PLANE_DEACTIVATE 		= Animator.StringToHash( "PlaneDeactivate" );
	private readonly int					ANIM_PLANE_ACTIVATE 		= Animator.StringToHash( "PlaneActivate" );
	private readonly int					ANIM_PLANE_TIMER_ACTIVATE 	= Animator.StringToHash( "PlaneTimerActivate" );
	private readonly int					ANIM_PLANE_TIMER_DEACTIVATE = Animator.StringToHash( "PlaneTimerDeactivate" );

    private void Awake()
	{
		m_Animator = GetComponent<Animator>();
		// Captured once, so mesh renderers added later never receive opacity or whiteness changes.
		m_Renderers = GetComponentsInChildren<MeshRenderer>();
		m_nRenderersLength = m_Renderers.Length;
		m_OpacityPropertyID = Shader.PropertyToID("_Opacity");
		m_WhitenessPropertyID = Shader.PropertyToID("_WhiteOut");
	}

	public void TriggerTimerActivate()
	{
		m_Animator.SetTrigger(ANIM_PLANE_TIMER_ACTIVATE);
	}

	public void TriggerTimerDeactivate()
	{
		m_Animator.SetTrigger(ANIM_PLANE_TIMER_DEACTIVATE);
	}

	public void TriggerActivate()
	{
		m_Animator.SetTrigger(ANIM_PLANE_ACTIVATE);
	}

	public void TriggerDeactivate()
	{
		m_Animator.SetTrigger(ANIM_PLANE_DEACTIVATE);
	}


	public void SetMaterialOpacity(float fOpacity)
	{
		for (int i = 0; i < m_nRenderersLength; ++i)
		{
			// Accessing material gives this renderer its own material instance, so the shared
			// material is left unchanged.
			m_Renderers[i].material.SetFloat(m_OpacityPropertyID, fOpacity);
		}
	}

	public void SetMaterialWhiteness(float fWhiteness)
	{
		for (int i = 0; i < m_nRenderersLength; ++i)
		{
			m_Renderers[i].material.SetFloat(m_WhitenessPropertyID, fWhiteness);
		}
	}
}
