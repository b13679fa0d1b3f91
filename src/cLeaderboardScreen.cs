/*
 * Animates the player's move up or down a league table. SetupPlayerLeaguePosition stores the
 * league and the old and new ranks, and OnEnable uses them to lay out panels around the fixed
 * player panel and start a timed state sequence: an initial delay, the player panel's rise, then
 * scrolling the other panels past it while swapping ranks at each crossing. Panels that scroll off
 * one end wrap to the other with their rank shifted by the panel count, so a few panels stand in
 * for the whole league. Country codes are shared with the flag manager through callbacks and
 * synchronised after changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class cLeaderboardScreen : MonoBehaviour, IAwake
{
    /// <summary>
    /// Update moves from INITIAL_DELAY through PLAYERPANEL_ANIMATING_UP to MOVING_PANELS, and
    /// MovePanels ends in NONE or, for a first-place sequence, PRIZE.
    /// </summary>
    public enum eLeaderboardStates
    {
        NONE,
        INITIAL_DELAY,
        PLAYERPANEL_ANIMATING_UP,
        MOVING_PANELS,
        PRIZE
    }

    [Serializable]
    public class cPanel
    {
        public bool             m_bIsPlayerPanel;
        public RectTransform    m_RectTransform;
        /// <summary>
        /// Vertical distance from the player panel to this panel, positive when this panel is
        /// below; MovePanels watches its sign to detect a crossing.
        /// </summary>
        public float            m_fDiffToPlayerPanel;

        private int             m_nLeaguePosition;
 
        /// <summary>
        /// Setting the rank also rewrites the position text, so every rank change shows at once.
        /// </summary>
        public int              LeaguePosition
        {
            get { return m_nLeaguePosition; }
            set
            {
                m_nLeaguePosition = value;
                m_PositionText.SetText(m_nLeaguePosition.ToString());
            }
        }

        public TextMeshProUGUI  m_PositionText;
        public TextMeshProUGUI  m_NameText;
        public Image            m_Flag;
    }

    private readonly int ANIM_PLAYERPANEL_UP = Animator.StringToHash("Up");

    public TextMeshProUGUI          m_TitleText;

    public cPanel[]                 m_Panels = new cPanel[0];
    private int                     m_nPanelsArrayLength;
    /// <summary>
    /// One code per panel, read by the flag manager through the cluster callbacks and reset to "US"
    /// on awake and on disable.
    /// </summary>
    private string[]                m_PanelCountryCodes;

    private int                     m_nPlayerPanelIndex;

    public Animator                 m_PlayerPanelAnimator;
    public RectTransform            m_PrizePanelRectTransform;

    /// <summary>
    /// Wrap limits in anchored y: x is half a spacing below the bottom panel and y is half a
    /// spacing above the top panel.
    /// </summary>
    public Vector2                  m_fPanelBounds;

    private float                   m_fPanelSpacing;

    public float                    m_fPanelMoveSpeed                   = 1f;

    private int                     m_nDirection                        = 1;
    private int                     m_nMaxPosition                      = 10;
    public AnimationCurve           m_MoveSpeedFromDistance;

    public float                    m_fInitialDelay                     = 2f;
    public float                    m_fPlayerPanelAnimateUpDelay         = 0.5f;

    private int                     m_nOldLeaguePosition;
    private int                     m_nNewLeaguePosition;

    private float m_fStateTimer;
    private eLeaderboardStates m_State;

    /// <summary>
    /// When set, reaching the new rank plays the prize animation instead of stopping, and
    /// MovePanels clears the flag.
    /// </summary>
    [HideInInspector]
    public bool m_b1stPlaceLeaderboardSequence = false;

    private bool m_bPrizeAnimTriggered = false;

    private Animation m_PrizeAnimation;
    public RectTransform m_PrizeTrophyHolder;
    public RectTransform m_PrizeTrophyAwardedHolder;
    public RectTransform m_PrizeTrophy;
    private Vector3 m_PrizeTrophyInitialPosition;
    private float m_fPrizeTrophyLerpTimer;
    public AnimationCurve m_PrizeTrophyLerpCurve;

    public GameObject m_CollectedTrophyHolder;

    private Enums.eIsland m_League          = Enums.eIsland.NONE;

    private Vector2 ZERO                    = new Vector2();

    public GameObject m_Locked;
    public Image m_LockedOverlay;

    public void OnAwake()
    {
        Main.LeaderboardScreen = this;
        Main.ClassInitialised(this);

        m_nPanelsArrayLength = m_Panels.Length;

        // get player panel
        for (int i = 0; i < m_nPanelsArrayLength; ++i)
        {
            // The first panel flagged as the player's is used; if none is flagged, the index stays
            // 0.
            if (m_Panels[i].m_bIsPlayerPanel)
            {
                m_nPlayerPanelIndex = i;
                break;
            }
        }

        m_PanelCountryCodes = new string[m_nPanelsArrayLength];
        for (int i = 0; i < m_nPanelsArrayLength; ++i)
        {
            m_PanelCountryCodes[i] = "US";
        }

        var cluster = new cCountryFlagManager.cCluster();

        cluster.count = m_nPanelsArrayLength;
        // The flag manager reads codes and swaps sprites by panel index through these callbacks,
        // so codes changed here take effect on SynchronizeSprites.
        cluster.codeGetter = (i) =>
        {
            return m_PanelCountryCodes[i];
        };
        cluster.spriteGetter = (i) =>
        {
            return m_Panels[i].m_Flag.sprite;
        };
        cluster.spriteSetter = (i, s) =>
        {
            m_Panels[i].m_Flag.sprite = s;
        };

        Main.CountryFlags.AddCluster(cluster);

        // Layout needs at least two panels ordered top to bottom with even spacing; for example,
        // panels at y 300 and 200 give a spacing of 100 and an upper wrap limit of 350.
        m_fPanelSpacing = m_Panels[0].m_RectTransform.anchoredPosition.y - m_Panels[1].m_RectTransform.anchoredPosition.y;

        m_fPanelBounds.y = m_Panels[0].m_RectTransform.anchoredPosition.y + m_fPanelSpacing * 0.5f;
        m_fPanelBounds.x = m_Panels[m_nPanelsArrayLength - 1].m_RectTransform.anchoredPosition.y - m_fPanelSpacing * 0.5f;

        m_PrizeAnimation = this.GetComponent<Animation>();
    }

    public void SetupPlayerLeaguePosition(Enums.eIsland league, int nOldPosition, int nNewPosition)
    {
        m_League = league;
        m_nOldLeaguePosition = nOldPosition;
        m_nNewLeaguePosition = nNewPosition;
    }

    private void OnEnable()
    {
        // The locked cover shows until that FTUE step is complete or while a recently defeated
        // boss is set; the overlay image shows only in the boss case.
        if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.COMPETITIVE_RACING_02) ||  Main.SaveDataPlayer.RecentDefeatedBoss != Enums.eIsland.NONE)
        {
            m_Locked.SetActive(true);
        }
        else
        {
            m_Locked.SetActive(false);
        }
        m_LockedOverlay.enabled = (Main.SaveDataPlayer.RecentDefeatedBoss != Enums.eIsland.NONE);
        // A prize shown on an earlier visit leaves the trophy moved, so it goes back under its
        // panel holder and its lerp restarts.
        if (m_bPrizeAnimTriggered)
        {
            m_bPrizeAnimTriggered = false;
            ReparentPrizeTrophyToPanel();
            m_fPrizeTrophyLerpTimer = 0f;
        }

        // This is read before InitPanels, which uses it through UpdatePanelData to hide
        // out-of-range ranks.
        m_nMaxPosition = Main.MetagameManager.m_LeagueData.GetLeagueSize(m_League);

        InitPanels();

        // Speed comes from the curve at the number of ranks moved, so a jump from rank 8 to rank 3
        // evaluates it at 5.
        m_fPanelMoveSpeed = m_MoveSpeedFromDistance.Evaluate(Mathf.Abs(m_nNewLeaguePosition - m_nOldLeaguePosition));

        // With no rank change, no state timer is set, so the panels stay where InitPanels put
        // them.
        if (m_nOldLeaguePosition != m_nNewLeaguePosition)
        {
            m_State = eLeaderboardStates.INITIAL_DELAY;
            m_fStateTimer = m_fInitialDelay;
        }
        else
        {
            m_State = eLeaderboardStates.NONE;
        }

        switch (m_League)
        {
            case Enums.eIsland.ANGELA:
                m_TitleText.SetText(I2.Loc.ScriptLocalization.UI_RESULTS.AngelasLeague);
                break;
            case Enums.eIsland.BEN:
                m_TitleText.SetText(I2.Loc.ScriptLocalization.UI_RESULTS.BensLeague);
                break;
            case Enums.eIsland.GINGER:
                m_TitleText.SetText(I2.Loc.ScriptLocalization.UI_RESULTS.GingersLeague);
                break;
            case Enums.eIsland.HANK:
                m_TitleText.SetText(I2.Loc.ScriptLocalization.UI_RESULTS.HanksLeague);
                break;
            default:
                m_TitleText.SetText(I2.Loc.ScriptLocalization.UI_RESULTS.TomsLeague);
                break;
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < m_nPanelsArrayLength; ++i)
        {
            // Resetting every code and then syncing leaves the flags in their default state for
            // the next showing.
            m_PanelCountryCodes[i] = "US";
        }
        Main.CountryFlags.SynchronizeSprites();
    }
    
    private void Update()
    {
        // The timer only counts while positive, so states without a timer stay until MovePanels
        // changes them.
        if (m_fStateTimer > 0f)
        {
            m_fStateTimer -= Time.deltaTime;
            if(m_fStateTimer <= 0f)
            {
                m_fStateTimer = 0f;
                switch (m_State)
                {
                    case eLeaderboardStates.INITIAL_DELAY:
                        m_State = eLeaderboardStates.PLAYERPANEL_ANIMATING_UP;
                        m_PlayerPanelAnimator.SetBool(ANIM_PLAYERPANEL_UP, true);
                        m_fStateTimer = m_fPlayerPanelAnimateUpDelay;
                        break;
                    case eLeaderboardStates.PLAYERPANEL_ANIMATING_UP:
                        m_State = eLeaderboardStates.MOVING_PANELS;
                        break;
                }
            }
        }

        switch(m_State)
        {
            case eLeaderboardStates.INITIAL_DELAY:

                break;

            case eLeaderboardStates.MOVING_PANELS:
                MovePanels();
                break;
            case eLeaderboardStates.PRIZE:
                if (m_PrizeTrophy.gameObject.activeInHierarchy)
                {
                    m_fPrizeTrophyLerpTimer += Time.deltaTime;
                    Vector2 TrophyTarget = ZERO;
                    // The trophy eases from the position ReparentPrizeTrophyToCentre recorded
                    // toward the holder's origin, shaped by the curve over elapsed seconds.
                    TrophyTarget = Vector2.Lerp((Vector2)m_PrizeTrophyInitialPosition, TrophyTarget, m_PrizeTrophyLerpCurve.Evaluate(m_fPrizeTrophyLerpTimer));
                    m_PrizeTrophy.anchoredPosition = TrophyTarget;
                }
                break;
        }
    }

    private void InitPanels()
    {
        bool canChooseCountry = Main.PlayerSettings.CanChooseCountry;
        // Direction is +1 when the rank number grows (the player falls) and -1 when it shrinks;
        // with no change Sign gives 1, but no movement state starts then.
        m_nDirection = (int)Mathf.Sign(m_nNewLeaguePosition - m_nOldLeaguePosition);
        
        // player panel
        m_Panels[m_nPlayerPanelIndex].LeaguePosition = m_nOldLeaguePosition;
        m_Panels[m_nPlayerPanelIndex].m_NameText.SetText(Main.PlayerSettings.PlayerName);
        m_Panels[m_nPlayerPanelIndex].m_Flag.transform.parent.gameObject.SetActive(canChooseCountry);

        m_PanelCountryCodes[m_nPlayerPanelIndex] = VALVATOR.getCurrentCountryCode();

        // setup other panels
        Vector2 v2AnchoredPos = m_Panels[0].m_RectTransform.anchoredPosition;
        int nPlayerDiff = 0;

        for (int i = 0; i < m_nPanelsArrayLength; ++i)
        {
            if(i == m_nPlayerPanelIndex)
            {
                continue;
            }

            // calculate magic index
            nPlayerDiff = i - m_nPlayerPanelIndex;

            // Each other panel sits whole spacings from the player panel by index offset, and its
            // rank is the old rank plus that offset: with the player at index 3 and old rank 7,
            // index 1 goes two spacings above and shows rank 5.
            v2AnchoredPos.y = m_Panels[m_nPlayerPanelIndex].m_RectTransform.anchoredPosition.y - nPlayerDiff * m_fPanelSpacing;
            m_Panels[i].m_RectTransform.anchoredPosition = v2AnchoredPos;

            // set position infos
            m_Panels[i].LeaguePosition = m_nOldLeaguePosition + nPlayerDiff;
            m_Panels[i].m_fDiffToPlayerPanel = m_Panels[m_nPlayerPanelIndex].m_RectTransform.anchoredPosition.y - m_Panels[i].m_RectTransform.anchoredPosition.y;
            m_Panels[i].m_Flag.transform.parent.gameObject.SetActive(canChooseCountry);
            UpdatePanelData(i);
        }

        // prize panel
        bool noPrizeAwarded = m_Panels[m_nPlayerPanelIndex].LeaguePosition == 1 && !m_b1stPlaceLeaderboardSequence;
        // At rank 1 outside the first-place sequence, the collected trophy shows in place of the
        // prize panel.
        m_CollectedTrophyHolder.SetActive(noPrizeAwarded);
        
        m_PrizePanelRectTransform.gameObject.SetActive(!noPrizeAwarded);

        // Pushes the player's own code and the league codes set above out to the flag images.
        Main.CountryFlags.SynchronizeSprites();
    }
    
    private void MovePanels()
    {
        Vector2 v2AnchoredPos = ZERO;

        float playerDiffPos = 0;

        for (int i = 0; i < m_nPanelsArrayLength; ++i)
        {
            if (i == m_nPlayerPanelIndex)
            {
                continue;
            }

            v2AnchoredPos = m_Panels[i].m_RectTransform.anchoredPosition;

            // A panel within one spacing of the player is crossing its slot, and it moves at
            // double speed so it clears that slot in half the time.
            if (Mathf.Abs(m_Panels[i].m_fDiffToPlayerPanel) < m_fPanelSpacing)
            {
                v2AnchoredPos.y += m_fPanelMoveSpeed * m_nDirection * 2f * Time.deltaTime;
            }
            else
            {
                v2AnchoredPos.y += m_fPanelMoveSpeed * m_nDirection * Time.deltaTime;
            }

            playerDiffPos = m_Panels[m_nPlayerPanelIndex].m_RectTransform.anchoredPosition.y - v2AnchoredPos.y;

            // swap magical index
            if (Mathf.Abs(m_Panels[i].m_fDiffToPlayerPanel) < m_fPanelSpacing)
            {
                // A sign flip in the difference means the panel has just passed the player's
                // centre, so their ranks swap; each crossing moves the player one rank.
                if (Mathf.Sign(playerDiffPos) != Mathf.Sign(m_Panels[i].m_fDiffToPlayerPanel))
                {
                    int bckp = m_Panels[m_nPlayerPanelIndex].LeaguePosition;
                    m_Panels[m_nPlayerPanelIndex].LeaguePosition = m_Panels[i].LeaguePosition;
                    m_Panels[i].LeaguePosition = bckp;
                }

                // finish move
                if (Mathf.Abs(playerDiffPos) >= m_fPanelSpacing)
                {
                    // The move ends only once the crossing panel is a full spacing clear and the
                    // player's rank has reached or passed the new rank in the direction of travel.
                    if ((m_nDirection > 0 && m_Panels[m_nPlayerPanelIndex].LeaguePosition >= m_nNewLeaguePosition) ||
                        (m_nDirection < 0 && m_Panels[m_nPlayerPanelIndex].LeaguePosition <= m_nNewLeaguePosition))
                    {
                        m_PlayerPanelAnimator.SetBool(ANIM_PLAYERPANEL_UP, false);
                        if (m_b1stPlaceLeaderboardSequence)
                        {
                            m_b1stPlaceLeaderboardSequence = false;
                            m_bPrizeAnimTriggered = true;
                            m_PrizeAnimation.Play("LeaderBoardPrize");
                            m_State = eLeaderboardStates.PRIZE;
                        }
                        else
                        {
                            m_State = eLeaderboardStates.NONE;
                        }

                        // A smaller new rank number is an improvement, so the character reacts
                        // happily.
                        if (m_nNewLeaguePosition < m_nOldLeaguePosition)
                        {
                            Main.ResultsScreen.PlayCharacterHappy();
                        }
                        else if (m_nNewLeaguePosition > m_nOldLeaguePosition)
                        {
                            Main.ResultsScreen.PlayCharacterSad();
                        }
                        else
                        {
                            Main.ResultsScreen.PlayCharacterNeutral();
                        }

                    }
                }
            }
            // teleport top to bottom
            else if (v2AnchoredPos.y < m_fPanelBounds.x)
            {
                // The overshoot past the bottom limit is carried over from the top limit, which
                // keeps the spacing intact, and the rank drops by the panel count: with seven
                // panels, a panel at rank 12 reappears as rank 5.
                v2AnchoredPos.y = m_fPanelBounds.y - (m_fPanelBounds.x - v2AnchoredPos.y);
                playerDiffPos = m_Panels[m_nPlayerPanelIndex].m_RectTransform.anchoredPosition.y - v2AnchoredPos.y;

                m_Panels[i].LeaguePosition -= m_nPanelsArrayLength;

                // UpdatePanelData reloads the name and country for the new rank, or hides the
                // panel if the rank lies outside the league.
                UpdatePanelData(i);
            }
            // teleport bottom to top
            else if (v2AnchoredPos.y > m_fPanelBounds.y)
            {
                v2AnchoredPos.y = m_fPanelBounds.x + (v2AnchoredPos.y - m_fPanelBounds.y);
                playerDiffPos = m_Panels[m_nPlayerPanelIndex].m_RectTransform.anchoredPosition.y - v2AnchoredPos.y;

                m_Panels[i].LeaguePosition += m_nPanelsArrayLength;

                UpdatePanelData(i);
            }

            m_Panels[i].m_RectTransform.anchoredPosition = v2AnchoredPos;
            m_Panels[i].m_fDiffToPlayerPanel = playerDiffPos;
        }

        // Once movement ends, whole-spacing positions are restored so that step-by-frame drift
        // does not leave panels misaligned.
        if (m_State == eLeaderboardStates.NONE)
        {
            ForcePanelCorrectPositions();
        }

        Main.CountryFlags.SynchronizeSprites();
    }

    private void ForcePanelCorrectPositions()
    {
        int nDiff = 0;
        Vector2 v2AnchoredPos = m_Panels[0].m_RectTransform.anchoredPosition;

        for (int i = 0; i < m_nPanelsArrayLength; ++i)
        {
            if (i == m_nPlayerPanelIndex)
            {
                continue;
            }

            // Each panel sits one spacing per rank from the player, so player rank 4 and panel
            // rank 2 put the panel two spacings above.
            nDiff = m_Panels[m_nPlayerPanelIndex].LeaguePosition - m_Panels[i].LeaguePosition;
            v2AnchoredPos.y = m_Panels[m_nPlayerPanelIndex].m_RectTransform.anchoredPosition.y + nDiff * m_fPanelSpacing;

            m_Panels[i].m_RectTransform.anchoredPosition = v2AnchoredPos;
        }
    }

    private void ReparentPrizeTrophyToCentre()
    {
        m_PrizeTrophy.SetParent(m_PrizeTrophyAwardedHolder);
        // Records the trophy's position under its new parent as the start point of the PRIZE lerp
        // in Update.
        m_PrizeTrophyInitialPosition = m_PrizeTrophy.anchoredPosition;
    }

    private void ReparentPrizeTrophyToPanel()
    {
        m_PrizeTrophy.SetParent(m_PrizeTrophyHolder);
        m_PrizeTrophy.anchoredPosition = new Vector3();
    }

    private void UpdatePanelData(int index)
    {
        // Ranks outside 1 to the league size have nothing to show, so the panel is hidden; the
        // activeSelf checks call SetActive only when the state changes.
        if (m_Panels[index].LeaguePosition <= 0 || m_Panels[index].LeaguePosition > m_nMaxPosition)
        {
            if (m_Panels[index].m_RectTransform.gameObject.activeSelf)
            {
                m_Panels[index].m_RectTransform.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!m_Panels[index].m_RectTransform.gameObject.activeSelf) 
            {
                m_Panels[index].m_RectTransform.gameObject.SetActive(true);
            }

            // Ranks below the player are shifted back by one so the player's rank takes no entry:
            // with the player at rank 3, rank 5 reads entry 3 and rank 2 reads entry 1.
            int magicIndex = m_Panels[index].LeaguePosition - 1;
            if (m_Panels[index].LeaguePosition > m_Panels[m_nPlayerPanelIndex].LeaguePosition)
            {
                magicIndex--;
            }

            m_Panels[index].m_NameText.SetText(Main.MetagameManager.m_LeagueData.GetPlayerName(m_League, magicIndex));

            m_PanelCountryCodes[index] = Main.MetagameManager.m_LeagueData.GetPlayerCountryCode(m_League, magicIndex);
        }
    }
}
