/*
 * Applies quality-based reductions once in Awake. It can deactivate the object, swap the
 * renderer's shader on low quality, and turn shadows off below high quality. Afterwards it
 * disables itself.
 */
using UnityEngine;

public class cDisableOnQuality : MonoBehaviour 
{
    public bool m_bDisableOnLow;
    public bool m_bDisableOnMedium;

    public Shader m_ShaderToSwap;
    public bool m_bDisableShadowsOnLowEnd;

    void Awake()
    {
        cQualityManager.eQuality _level = Main.QualityManager.GetQualityLevel();
        Renderer _renderer = this.GetComponent<Renderer>();

        if (m_bDisableOnLow && _level == cQualityManager.eQuality.LOW)
        {
            this.gameObject.SetActive(false);
        }
        // Fires for every level other than HIGH, so LOW is covered as well.
        if (m_bDisableOnMedium && _level != cQualityManager.eQuality.HIGH)
        {
            this.gameObject.SetActive(false);
        }

        if (_level == cQualityManager.eQuality.LOW && _renderer != null && m_ShaderToSwap != null)
        {
            // sharedMaterial edits the material asset itself, so every renderer using that
            // material gets the swapped shader.
            _renderer.sharedMaterial.shader = m_ShaderToSwap;

            // disable shader parameters if there are any animation related to it
            cMaterialTimeProperty _materialTimeProperty = this.GetComponent<cMaterialTimeProperty>();
            if (_materialTimeProperty != null)
            {
                _materialTimeProperty.enabled = false;
            }
        }

        // Shadows are only turned off when a Renderer component exists on the same object.
        if (m_bDisableShadowsOnLowEnd && _level != cQualityManager.eQuality.HIGH && _renderer != null)
        {
            _renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            _renderer.receiveShadows = false;
        }

        // disable this script after quality setting is set
        this.enabled = false;
    }
 }
