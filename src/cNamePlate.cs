/*
 * Shows a racer's name above them in one of two layouts: name only when the player data has no
 * flag, or name with a flag sprite. Setup picks the layout, sets full opacity and the plate
 * height, and shows the plate. FadeOut starts a one-second fade in Update, which lowers the alpha
 * of the name, the flag and the back plate before hiding the object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class cNamePlate : MonoBehaviour
{
	[Header("China")]
	public GameObject        m_China_Holder;
	public TextMeshPro       m_China_PlateName;

	[Header("Rest of the World")]
	public GameObject        m_ROW_Holder;
	public SpriteRenderer    m_ROW_Flag;
	public TextMeshPro       m_ROW_PlateName;

	[Header("Both")]
	public SpriteRenderer    m_BackPlate;

	private SpriteRenderer   m_Flag;
	private TextMeshPro      m_PlateName;
	/// <summary>
	/// Holds the back plate's starting colour; fades scale its alpha instead of replacing it.
	/// </summary>
	private Color            m_PlateColor;
	private bool             m_bFadeOut;
	private Color            m_Color        = Color.white;
	/// <summary>
	/// Also serves as the alpha value, counting down from 1 to 0 over one second.
	/// </summary>
	private float            m_fFadeTimer    = 1f;
	private Vector3          m_Position     = new Vector3(0, 3.0f, 0);

	private void Awake()
	{
		m_PlateColor = m_BackPlate.color;
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!m_bFadeOut)
		{ return; }

		m_fFadeTimer -= Time.deltaTime;

		// Clamping to 0 makes the final alpha written below exactly zero on the frame the plate
		// hides.
		if (m_fFadeTimer <= 0.0f)
		{
			m_bFadeOut    = false;
			m_fFadeTimer   = 0.0f;
			gameObject.SetActive(false);
		}

		m_Color.a = m_fFadeTimer;
		SetBackPlateAlpha(m_fFadeTimer);
		m_PlateName.color = m_Color;
		if (m_Flag != null)
		{
			m_Flag.color = m_Color;
		}
	}

	public void FadeOut()
	{
		m_bFadeOut     = true;
		m_fFadeTimer    = 1f;
	}

	public void Setup(cMultiplayerManager.cPlayerData playerData, Enums.eAIPlayers player)
	{
		// A null flag selects the flagless holder, and clearing m_Flag makes the fade and setup
		// skip the flag sprite.
		if (playerData.flag == null)
		{
			m_PlateName = m_China_PlateName;
			m_Flag      = null;
			m_China_Holder.SetActive(true);
			m_ROW_Holder.SetActive(false);
		}
		else
		{
			m_PlateName = m_ROW_PlateName;
			m_Flag      = m_ROW_Flag;
			m_Flag.sprite = playerData.flag;
			m_China_Holder.SetActive(false);
			m_ROW_Holder.SetActive(true);
		}


		m_PlateName.SetText(playerData.name);
		m_bFadeOut    = false;
		m_Color.a     = 1;
		SetBackPlateAlpha(1);
		if (m_Flag != null)
		{
			m_Flag.color  = m_Color;
		}
		m_PlateName.color = m_Color;

		gameObject.SetActive(true);

		// AI racers, boss races, and players who have not finished that tutorial step get the
		// lower height of 3; everyone else gets 3.6.
		if (player == Enums.eAIPlayers.AI_1 ||
			player == Enums.eAIPlayers.AI_2 ||
			Main.RaceManager.m_ActiveBossRace != Enums.eIsland.NONE ||
			!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_01))
		{
			m_Position.y = 3f;
		}
		else
		{
			m_Position.y = 3.6f;
		}

		transform.localPosition = m_Position;
	}

	private void SetBackPlateAlpha(float a)
	{
		var col = m_PlateColor;
		// For example, a starting alpha of 0.8 at fade value 0.5 gives 0.4.
		col.a *= a;
		m_BackPlate.color = col;
	}
}
