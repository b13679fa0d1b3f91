/*
 * Groups every child particle system so the set can be played, stopped, polled and scaled as one
 * effect, and trims it for low-end devices. Awake caches the systems, each system's starting local
 * scale and, if any low-end meshes are listed, each renderer's mesh array. These caches are
 * indexed in the same order as m_ParticleSystems. Play, Stop and IsAlive skip systems whose
 * GameObject is inactive, so systems switched off by EnableLowQuality drop out of all three.
 * SetScale always multiplies the cached starting scale, so repeated calls replace each other
 * rather than compound.
 */
using UnityEngine;
using System.Collections.Generic;

public class cEffect : MonoBehaviour
{
    public eEffectsType m_Type;
    [HideInInspector]
    public Transform m_Transform;
    [HideInInspector]
    public ParticleSystem[] m_ParticleSystems;
    /// <summary>
    /// One mesh array per particle system, at the same index as m_ParticleSystems; entries stay
    /// null unless m_MeshDisabledOnLowEndDevices had items during Awake.
    /// </summary>
    private Mesh[][] m_ParticleSystemMeshes;
    private int m_nParticleSystemLength;

    public List<ParticleSystem> m_DisabledOnLowEndDevices = new List<ParticleSystem>();
    public List<Mesh> m_MeshDisabledOnLowEndDevices = new List<Mesh>();

    private List<Vector3> m_ParticleSystemScales = new List<Vector3>();

    public void Awake()
    {
        m_Transform = this.transform;
        m_ParticleSystems = this.GetComponentsInChildren<ParticleSystem>();
        m_nParticleSystemLength = m_ParticleSystems.Length;

        for (int i = 0; i < m_nParticleSystemLength; i++)
        {
            m_ParticleSystemScales.Add(m_ParticleSystems[i].transform.localScale);
        }

        m_ParticleSystemMeshes = new Mesh[m_nParticleSystemLength][];

        // EnableLowQuality checks this same count before it reads these arrays, so the cache and
        // its use stay in step.
        if (m_MeshDisabledOnLowEndDevices.Count > 0)
        {
            for (int i = 0; i < m_nParticleSystemLength; i++)
            {
                ParticleSystemRenderer renderer = m_ParticleSystems[i].GetComponent<ParticleSystemRenderer>();
                Mesh[] meshes = new Mesh[renderer.meshCount];
                renderer.GetMeshes(meshes);
                m_ParticleSystemMeshes[i] = meshes;
            }
        }
    }

	public void Play()
	{
        for (int i = 0; i < m_nParticleSystemLength; i++)
        {
            if (m_ParticleSystems[i].gameObject.activeSelf)
            {
                m_ParticleSystems[i].Play();
            }
        }
	}

	public void Stop()
	{
        for (int i = 0; i < m_nParticleSystemLength; i++)
        {
            if (m_ParticleSystems[i].gameObject.activeSelf)
            {
                m_ParticleSystems[i].Stop();
            }
        }
	}

	public bool IsAlive()
	{
        for (int i = 0; i < m_nParticleSystemLength; i++)
        {
            if (m_ParticleSystems[i].gameObject.activeSelf && m_ParticleSystems[i].IsAlive())
            {
                return true;
            }
        }

        return false;
	}

    public void SetScale(float scale)
	{
        for (int i = 0; i < m_nParticleSystemLength; i++)
        {
            // Systems in Hierarchy scaling mode already take scale from their parents, so only the
            // others are scaled here. For example, a cached (1,1,1) with scale 2 becomes (2,2,2),
            // and a later call with 1 restores (1,1,1).
            if (m_ParticleSystems[i].main.scalingMode != ParticleSystemScalingMode.Hierarchy)
            {
                m_ParticleSystems[i].transform.localScale = m_ParticleSystemScales[i] * scale;
            }
        }
	}

    /// <summary>
    /// Passing true deactivates the listed systems and strips the listed meshes from renderers.
    /// Passing false reactivates them and gives each affected renderer back its full cached mesh
    /// array.
    /// </summary>
    public void EnableLowQuality(bool bLowQuality)
    {
        bool enable = !bLowQuality;

        int nDisabledOnLowEndDevicesCount = m_DisabledOnLowEndDevices.Count;
        for (int i = 0; i < nDisabledOnLowEndDevicesCount; i++)
        {
            m_DisabledOnLowEndDevices[i].gameObject.SetActive(enable);
        }

        if (m_MeshDisabledOnLowEndDevices.Count > 0)
        {
            for (int i = 0; i < m_nParticleSystemLength; i++)
            {
                Mesh[] meshes = m_ParticleSystemMeshes[i];
                int meshesCount = meshes.Length;
                int iDisabledOnLowEndDevice = 0;

                // Counts how many of this system's meshes are listed. For example, 3 meshes with 1
                // listed gives 1, so the reduced array below has length 2.
                for (int j = 0; j < meshesCount; j++)
                {
                    if (m_MeshDisabledOnLowEndDevices.Contains(meshes[j]))
                    {
                        iDisabledOnLowEndDevice++;
                    }
                }

                // A renderer with none of its meshes listed is left untouched in both modes.
                if (iDisabledOnLowEndDevice > 0)
                {
                    ParticleSystemRenderer renderer = m_ParticleSystems[i].GetComponent<ParticleSystemRenderer>();
                    if (enable)
                    {
                        renderer.SetMeshes(meshes);
                    }
                    else
                    {
                        Mesh[] enabledMeshes = new Mesh[meshesCount - iDisabledOnLowEndDevice];
                        int nEnabledMesh = 0;
                        for (int j = 0; j < meshesCount; j++)
                        {
                            if (!m_MeshDisabledOnLowEndDevices.Contains(meshes[j]))
                            {
                                enabledMeshes[nEnabledMesh++] = meshes[j];
                            }
                        }

                        renderer.SetMeshes(enabledMeshes);
                    }
                }
            }
        }
    }
}
