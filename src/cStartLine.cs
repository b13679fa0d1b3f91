/*
 * Dresses the start line for the current race type each time it is enabled, once the game state is
 * past TRANSITION. It sets the chequered-flag texture, tint and an optional name texture through a
 * MaterialPropertyBlock, and sets tiling on the renderer's second material. When the race type has
 * no flag texture, it falls back to the texture captured in Awake. Race types other than NORMAL
 * also get a pooled banner effect under m_PFXHolder, which goes back to the pool on disable or
 * when the type is NORMAL.
 */
using UnityEngine;

public class cStartLine : MonoBehaviour
{
	/// <summary>
	/// Shader property names written through the property block; the background name also receives
	/// the tiling.
	/// </summary>
	static string m_MainTextureName = "_RaceTypeBackground";
	static string m_TintColourName = "_RaceTypeTint";
	static string m_NameTextureName = "_RenderedText";

	public Transform m_PFXHolder;
	private MeshRenderer m_Renderer;
	private MaterialPropertyBlock m_PropertyBlock;

	private cEffect m_Effect;

	private Material m_ChequeredFlagMaterial;

	Texture2D m_DefaultChequeredFlagTexture;

	void Awake()
	{
		m_Renderer = GetComponent<MeshRenderer>();
		m_PropertyBlock = new MaterialPropertyBlock();
        // Reading .materials gives this renderer its own material instances, so the tiling set in
        // OnEnable affects only this start line.
        m_ChequeredFlagMaterial = m_Renderer.materials[1];
        m_DefaultChequeredFlagTexture = m_ChequeredFlagMaterial.GetTexture(m_MainTextureName) as Texture2D;
    }
    
	void OnEnable()
	{
        if (Main.GameManager.m_State > cGameManager.eState.TRANSITION)
        {
            Enums.eRaceTypes CurrentRaceType = Main.SaveDataPlayer.CurrentRaceType;
            Texture2D pChequeredFlagTex = Main.RaceTypeManager.GetRaceTypeChequeredFlagTexture(CurrentRaceType);
            Color pChequeredFlagTint = Main.RaceTypeManager.GetRaceTypeChequeredFlagTint(CurrentRaceType);

            Texture2D pNameTexture = null;
            // With no race-type flag texture, the tiling stays (1, 1) and no name texture is set.
            Vector2 Tiling = Vector2.one;
            if (pChequeredFlagTex == null)
            {
                pChequeredFlagTex = m_DefaultChequeredFlagTexture;

            }
            else
            {
                // get the texture to display (i.e. obstacle course, mystery run )
                pNameTexture = Main.RaceTypeManager.GetRaceTypeNameTexture(CurrentRaceType);
                Tiling = Main.RaceTypeManager.GetRaceTypeChequeredFlagTile(CurrentRaceType);
            }

            m_ChequeredFlagMaterial.SetTextureScale(m_MainTextureName, Tiling);
            // Clearing first stops a name texture from an earlier race type from staying when the
            // current type has none.
            m_PropertyBlock.Clear();
            m_PropertyBlock.SetTexture(m_MainTextureName, pChequeredFlagTex);
            m_PropertyBlock.SetColor(m_TintColourName, pChequeredFlagTint);
            if (pNameTexture != null)
            {
                m_PropertyBlock.SetTexture(m_NameTextureName, pNameTexture);
            }
            m_Renderer.SetPropertyBlock(m_PropertyBlock);

            if (CurrentRaceType != Enums.eRaceTypes.NORMAL)
            {
                // Relies on the start line effects being laid out in island order after
                // RACE_TYPE_BANNER_TOM.
                int nStartLineEffect = (int)eEffectsType.RACE_TYPE_BANNER_TOM + (int)Main.SaveDataPlayer.IslandSelected;
                m_Effect = Main.EffectsManager.Pop((eEffectsType)nStartLineEffect);
                m_Effect.m_Transform.SetParent(m_PFXHolder, false);
                m_Effect.Play();
            }
            else
            {
                PushEffect();
            }
        }
    }

    private void OnDisable()
    {
        PushEffect();
    }

    void PushEffect()
    {
        if (m_Effect != null)
        {
            Main.EffectsManager.Push(m_Effect);
            m_Effect = null;
        }
    }
}
