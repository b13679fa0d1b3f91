/*
 * Sets up and drives one playable character model. Awake caches its materials and shader property
 * IDs, and Start spawns the hammer, skin props, blob shadow and boot effects as inactive children
 * or pooled effects. Update steers the eye textures from two target transforms every frame, and
 * the opacity and whiteness setters write one value to every cached material. The animator setters
 * swap controllers per scene and reset fade values that a scene change could leave mid-transition.
 * Fly, crab and sticker props are shown on request and hidden by timers, by their Kill methods or
 * when the component is disabled.
 */
using UnityEngine;

public class cCharacter : MonoBehaviour
{
    public Enums.eCharacter m_Character;
    public Enums.eCharacterAbilities m_Ability;
    public string m_PurchaseIDStem;
    public RuntimeAnimatorController m_RaceAnimator;
    public RuntimeAnimatorController m_HomeAnimator;
    public RuntimeAnimatorController m_CharacterSelectAnimator;
    public RuntimeAnimatorController m_ResultsAnimator;
    public Transform m_HammerHolder;
    public GameObject m_HammerPrefab;
    public GameObject m_HammerFX;
    public Sprite m_Icon;
    // Internal transforms and animators
    public Transform m_Transform;
    public Animator m_Animator;
    // Materials and properties
    public Transform m_LeftEyeTarget;
    public Renderer m_LeftTargetRenderer;
    public Transform m_RightEyeTarget;
    public Renderer m_RightTargetRenderer;
    public Transform m_LeftBoot;
    public Transform m_RightBoot;
    public Renderer m_BodyRenderer;
    public Renderer m_HandsRenderer;
    public Renderer m_HelmetRenderer;
    // Skins
    public GameObject m_FlyPrefab;
    public GameObject m_CrabPrefab;
    public GameObject m_StickerPrefab;
    public GameObject m_BlobShadowPrefab;
    private GameObject m_Fly;
    private GameObject m_Crab;
    private GameObject m_Sticker;
    private GameObject m_BlobShadow;

    public FS_ShadowSimple m_ShadowScript;

    /// <summary>
    /// Body and hands use sharedMaterial, so fade values written to them reach every renderer
    /// sharing those assets. Eyes and helmet use .material, which gives each renderer its own
    /// instance.
    /// </summary>
    private Material m_Material_Default;
    private Material m_Material_Hands;
    private Material m_Material_LeftEye;
    private Material m_Material_RightEye;
    private Material m_Material_Helmet;

    /// <summary>
    /// Property IDs are resolved once in Awake so the setters avoid string lookups on every call.
    /// </summary>
    private int m_EyeMainTexturePropertyID;
    private int m_OpacityPropertyID;
    private int m_WhitenessPropertyID;
    /// <summary>
    /// A scratch value reused each frame in Update for both eyes.
    /// </summary>
    private Vector2 m_EyeTargetTempVector = new Vector2();

    public Transform m_TitleCTATarget;

    // Called immediately after this component is created, cache the material references
    private void Awake()
    {
        // Get materials
        m_Material_Default = m_BodyRenderer.sharedMaterial;
        m_Material_Hands = m_HandsRenderer.sharedMaterial;
        m_Material_LeftEye = m_LeftTargetRenderer.material;
        m_Material_RightEye = m_RightTargetRenderer.material;
        // The helmet is optional, and every later helmet write checks this cached material for
        // null.
        if( m_HelmetRenderer != null)
        {
            m_Material_Helmet = m_HelmetRenderer.material;
        }

        m_EyeMainTexturePropertyID = Shader.PropertyToID("_MainTex");
        m_OpacityPropertyID = Shader.PropertyToID("_Opacity");
        m_WhitenessPropertyID = Shader.PropertyToID("_WhiteOut");
    }

    // Called immediately after creation, instantiate the skins
    private void Start()
    {
        // Instantiate the hammer
        if (m_HammerPrefab != null)
        {
            // Each spawned prop copies its prefab's local position, rotation and scale after
            // SetParent. Reparenting keeps the world pose, so without this the prefab's local
            // layout would be lost.
            GameObject hammerInstance = GameObject.Instantiate(m_HammerPrefab) as GameObject;
            hammerInstance.name = "Hammer";
            hammerInstance.transform.SetParent(m_HammerHolder);
            hammerInstance.transform.localPosition = m_HammerPrefab.transform.localPosition;
            hammerInstance.transform.localEulerAngles = m_HammerPrefab.transform.localEulerAngles;
            hammerInstance.transform.localScale = m_HammerPrefab.transform.localScale;
            // Takes the first ParticleSystem under the hammer as its effect and hides it until
            // SetHammerPFXVisible turns it on.
            m_HammerFX = hammerInstance.GetComponentInChildren<ParticleSystem>().gameObject;
            m_HammerFX.SetActive(false);
        }
        else
        {
            // Without a hammer prefab, m_HammerFX keeps its inspector value and only a warning is
            // logged.
            Debug.LogWarning("Hammer prefab was not assigned -> " + m_Character);
        }
        
        if (m_FlyPrefab != null)
        {
            m_Fly = GameObject.Instantiate(m_FlyPrefab) as GameObject;
            m_Fly.name = "Fly";
            m_Fly.transform.SetParent(transform);
            m_Fly.transform.localPosition = m_FlyPrefab.transform.localPosition;
            m_Fly.transform.localEulerAngles = m_FlyPrefab.transform.localEulerAngles;
            m_Fly.transform.localScale = m_FlyPrefab.transform.localScale;
            // Props start hidden until SummonFly, SummonCrab or SummonSticker shows them.
            m_Fly.SetActive(false);
        }
        else
        {
            Debug.LogWarning("Fly prefab was not assigned -> " + m_Character);
        }

        if (m_CrabPrefab != null)
        {
            m_Crab = GameObject.Instantiate(m_CrabPrefab) as GameObject;
            m_Crab.name = "Crab";
            m_Crab.transform.SetParent(transform);
            m_Crab.transform.localPosition = m_CrabPrefab.transform.localPosition;
            m_Crab.transform.localEulerAngles = m_CrabPrefab.transform.localEulerAngles;
            m_Crab.transform.localScale = m_CrabPrefab.transform.localScale;
            m_Crab.SetActive(false);
        }
        else
        {
            Debug.LogWarning("Crab prefab was not assigned -> " + m_Character);
        }

        if (m_StickerPrefab != null)
        {
            m_Sticker = GameObject.Instantiate(m_StickerPrefab) as GameObject;
            m_Sticker.name = "Sticker";
            m_Sticker.transform.SetParent(transform);
            m_Sticker.transform.localPosition = m_StickerPrefab.transform.localPosition;
            m_Sticker.transform.localEulerAngles = m_StickerPrefab.transform.localEulerAngles;
            m_Sticker.transform.localScale = m_StickerPrefab.transform.localScale;
            m_Sticker.SetActive(false);
        }
        else
        {
            Debug.LogWarning("Sticker prefab was not assigned -> " + m_Character);
        }

        if (m_BlobShadowPrefab != null)
        {
            m_BlobShadow = GameObject.Instantiate(m_BlobShadowPrefab) as GameObject;
            m_BlobShadow.transform.SetParent(transform);
            m_BlobShadow.transform.localPosition = m_BlobShadowPrefab.transform.localPosition;
            m_BlobShadow.transform.localEulerAngles = m_BlobShadowPrefab.transform.localEulerAngles;
            m_BlobShadow.transform.localScale = m_BlobShadowPrefab.transform.localScale;
            m_BlobShadow.SetActive(false);
        }
        else
        {
            Debug.LogWarning("Shadow prefab was not assigned -> " + m_Character);
        }
        
        // Boots
        if(m_LeftBoot != null)
        {
            // Each boot that has a transform gets its own pooled effect, zeroed onto the boot.
            // PlayBootEffects skips boots that got none.
            m_LeftBootEffect = Main.EffectsManager.Pop(eEffectsType.JET_BOOTS);
            m_LeftBootEffect.m_Transform.SetParent(m_LeftBoot, true);
            m_LeftBootEffect.m_Transform.localPosition = Vector3.zero;
            m_LeftBootEffect.m_Transform.localScale = Vector3.one;
            m_LeftBootEffect.m_Transform.localEulerAngles = Vector3.zero;
        }
        if (m_RightBoot != null)
        {
            m_RightBootEffect = Main.EffectsManager.Pop(eEffectsType.JET_BOOTS);
            m_RightBootEffect.m_Transform.SetParent(m_RightBoot, true);
            m_RightBootEffect.m_Transform.localPosition = Vector3.zero;
            m_RightBootEffect.m_Transform.localScale = Vector3.one;
            m_RightBootEffect.m_Transform.localEulerAngles = Vector3.zero;
        }
    }

    // Called when this component is disabled
    private void OnDisable()
    {
        // Kill any skins
        KillFly();
        KillCrab();
        // KillSticker also hides the title screen's tutorial pointer, while the blob shadow is
        // left as it is.
        KillSticker();
    }

    private void Update()
    {
        // Update the eye positions
        Vector3 targetPos = m_LeftEyeTarget.localPosition;
        // The eye texture offset uses the target's local x directly and flips z into v with 1 - z.
        // A target at x 0.2, z 0.3 gives an offset of (0.2, 0.7).
        m_EyeTargetTempVector.x = targetPos.x;
        m_EyeTargetTempVector.y = 1.0f - targetPos.z;
        m_Material_LeftEye.SetTextureOffset(m_EyeMainTexturePropertyID, m_EyeTargetTempVector);
        targetPos = m_RightEyeTarget.localPosition;
        m_EyeTargetTempVector.x = targetPos.x;
        m_EyeTargetTempVector.y = 1.0f - targetPos.z;
        m_Material_RightEye.SetTextureOffset(m_EyeMainTexturePropertyID, m_EyeTargetTempVector);
    }

    // Called for during the opacity transition
    public void SetMaterialOpacity(float fOpacity)
    {
        // Writes the same value to every cached material, the helmet only when present. Because
        // body and hands are shared materials, other renderers using them fade too.
        m_Material_Default.SetFloat(m_OpacityPropertyID, fOpacity);
        m_Material_Hands.SetFloat(m_OpacityPropertyID, fOpacity);
        m_Material_LeftEye.SetFloat(m_OpacityPropertyID, fOpacity);
        m_Material_RightEye.SetFloat(m_OpacityPropertyID, fOpacity);
        if(m_Material_Helmet != null)
        {
            m_Material_Helmet.SetFloat(m_OpacityPropertyID, fOpacity);
        }
    }
    // Called for during the opacity transition to add the elecrifying effect
    public void SetMaterialWhiteness(float fWhiteness)
    {
        // Uses the same write pattern as SetMaterialOpacity, with the whiteness property.
        m_Material_Default.SetFloat(m_WhitenessPropertyID, fWhiteness);
        m_Material_Hands.SetFloat(m_WhitenessPropertyID, fWhiteness);
        m_Material_LeftEye.SetFloat(m_WhitenessPropertyID, fWhiteness);
        m_Material_RightEye.SetFloat(m_WhitenessPropertyID, fWhiteness);
        if (m_Material_Helmet != null)
        {
            m_Material_Helmet.SetFloat(m_WhitenessPropertyID, fWhiteness);
        }
    }
    
    // Called when switching scenes to swap in the scene appropriate animator
    public void SetRaceAnimator()
    {
        // The hammer holder is hidden in the race and shown again only by SetHomeAnimator.
        m_Animator.runtimeAnimatorController = m_RaceAnimator;
        m_HammerHolder.gameObject.SetActive(false);
    }
    public void SetHomeAnimator()
    {
        m_Animator.runtimeAnimatorController = m_HomeAnimator;
        SetMaterialOpacity(1.0f); // Needed for the category swaps
        SetMaterialWhiteness(0.0f); // Needed in case we change scenes while transitioning
        m_HammerHolder.gameObject.SetActive(true);
        m_ShadowScript.RefreshShadow(); // Need to update shadow as blob shadow can get deactivated during scene transitions
    }
    public void SetCharacterSelectAnimator()
    {
        m_Animator.runtimeAnimatorController = m_CharacterSelectAnimator;
        SetMaterialOpacity(1.0f); // Needed in case we change scenes while transitioning
        SetMaterialWhiteness(0.0f); // Needed in case we change scenes while transitioning
        m_HammerHolder.gameObject.SetActive(false);
    }
    public void SetResultsAnimator()
    {
        m_Animator.runtimeAnimatorController = m_ResultsAnimator;
        SetMaterialOpacity(1.0f); // Needed in case we change scenes while transitioning
        SetMaterialWhiteness(0.0f); // Needed in case we change scenes while transitioning
        m_HammerHolder.gameObject.SetActive(false);
    }

    // Called only when required, parents the character into the island in the correct space
    public void AttachToIsland(bool bForce = false)
    {
        // Don't do this while the upgrade screen is upgrading, unless forced
        if (!bForce && Main.IslandManager.m_IslandsUpgradeScreen != null && Main.IslandManager.m_IslandsUpgradeScreen.m_bCurrentlyUpgrading)
        {
            return;
        }

        // Places the character at the holder's origin with no rotation and unit scale, then
        // re-enables input events when an input manager exists.
        Transform holder = Main.IslandManager.m_CurrentIsland.m_CharacterHolder;
        transform.SetParent(holder);
        transform.localPosition = new Vector3();
        transform.localEulerAngles = new Vector3();
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        if(Main.InputManager != null)
        {
            Main.InputManager.SetEventSystemEnabled(true);
        }
    }

    public void SetHammerPFXVisible(bool bEnabled)
    {
        m_HammerFX.SetActive(bEnabled);
    }

    public void SummonFly()
    {
        m_Fly.SetActive(true);
        // Invoke looks the method up by name, so renaming KillFly would silently stop the 7 second
        // auto-hide. Calling SummonFly again schedules another hide rather than restarting the
        // first one.
        Invoke("KillFly", 7.0f);
    }
    public void KillFly()
    {
        if(m_Fly != null)
        {
            m_Fly.SetActive(false);
        }
    }

    public void SummonCrab()
    {
        m_Crab.SetActive(true);
        // Uses the same name-based 7 second auto-hide as SummonFly.
        Invoke("KillCrab", 7.0f);
    }
    public void KillCrab()
    {
        if (m_Crab != null)
        {
            m_Crab.SetActive(false);
        }
    }

    public void SummonSticker()
    {
        m_Sticker.SetActive(true);

        // The sticker has no timer; it stays until KillSticker, which also hides this pointer.
        if (!Main.TitleScreen.m_CharacterSelectFTUEPointer.activeSelf)
        {
            Main.TitleScreen.m_CharacterSelectFTUEPointer.SetActive(true);
        }
    }

    public void KillSticker()
    {
        if (m_Sticker != null)
        {
            m_Sticker.SetActive(false);
        }

        // Null checks let this run from OnDisable even when the title screen or its pointer is
        // gone.
        if (Main.TitleScreen != null && Main.TitleScreen.m_CharacterSelectFTUEPointer != null)
        {
            if (Main.TitleScreen.m_CharacterSelectFTUEPointer.activeSelf)
            {
                Main.TitleScreen.m_CharacterSelectFTUEPointer.SetActive(false);
            }
        }
    }

    public bool StickerActive()
    {
        // Unity's implicit bool is false for a null or destroyed object. activeInHierarchy is also
        // false while any parent is inactive.
        if(m_Sticker)
        {
            return m_Sticker.activeInHierarchy;
        }

        return false;
    }

    public void ToggleShadow(bool isActive)
    {
        m_BlobShadow.SetActive(isActive);
    }

    private cEffect m_LeftBootEffect;
    private cEffect m_RightBootEffect;

    /// <summary>
    /// Starts or stops both boot effects together, skipping any boot without an effect.
    /// </summary>
    public void PlayBootEffects(bool play)
    {
        if (m_LeftBootEffect != null)
        {
            if (play)
            {
                m_LeftBootEffect.Play();
            }
            else
            {
                m_LeftBootEffect.Stop();
            }
        }
        if (m_RightBootEffect != null)
        {
            if (play)
            {
                m_RightBootEffect.Play();
            }
            else
            {
                m_RightBootEffect.Stop();
            }
        }
    }

    public bool IsPremium()
    {
        // Any non-empty purchase ID stem marks the character as premium; null and empty both mean
        // free.
        return !string.IsNullOrEmpty(m_PurchaseIDStem);
    }
}
