/*
 * Fades every child particle system, inactive ones included, by scaling each system's original
 * start alpha with a shared factor from SetAlpha and rewriting live particles each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class cParticleEffectAlpha : MonoBehaviour
{
	private ParticleSystem[]	m_ParticleSystems;
	
	/// <summary>
	/// Indexed in step with m_ParticleSystems and captured once in Awake.
	/// </summary>
	private List<float>			m_StartAlphas = new List<float>();
	private float				m_fAlpha = 1.0f;
	
	private void Awake()
	{
		this.m_ParticleSystems = this.GetComponentsInChildren<ParticleSystem>(true);

		for (int i = 0; i < m_ParticleSystems.Length; ++i)
		{
			m_StartAlphas.Add (m_ParticleSystems [i].main.startColor.color.a);
		}
	}

	public void SetAlpha (float alpha)
	{
		m_fAlpha = alpha;
	}

	private void LateUpdate()
	{
		for (int iSys = 0; iSys < m_ParticleSystems.Length; ++iSys)
		{
			// Calculate the adjusted alpha for this system
			float alpha = m_StartAlphas[iSys] * m_fAlpha;

			// Grab the particles
			var particleArray = new ParticleSystem.Particle[m_ParticleSystems[iSys].particleCount];
			m_ParticleSystems[iSys].GetParticles(particleArray);

			// Update the particle colours
			for (int i = 0; i < particleArray.Length; ++i)
			{
				// Alpha is replaced, not multiplied, so it never compounds across frames; a start
				// alpha of 0.8 with SetAlpha(0.5) stays 0.4.
				var colour = (Color)particleArray[i].startColor;
				colour.a = alpha;
				particleArray[i].startColor = colour;
			}

			// RE-apply the particles
			m_ParticleSystems[iSys].SetParticles(particleArray, particleArray.Length);
		}
	}
}
