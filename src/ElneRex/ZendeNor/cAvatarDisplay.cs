/*
 * Fills one player row in the UI from a cSocialPlayer: name, avatar, score, rank and background.
 * ChangeSocialPlayer is the entry point. Given null, it clears the visible fields through
 * ResetToDefault; otherwise it stores the player, leaderboard name and display type, then runs the
 * update methods in turn. Those methods read the stored player, display type and texture, so
 * UpdateScore(string, int) depends on m_DisplayType being set first. Each widget reference is
 * optional and is null-checked before it is written.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRex.ZendeNor.Service;
using UnityEngine.Serialization;
using TMPro;

namespace ElneRex.ZendeNor
{
    /// <summary>
    /// The avatar display. Shows the avatar, name, score and rank of a social player.
    /// </summary>

    public class cAvatarDisplay : MonoBehaviour
    {
        /// <summary>
        /// Chooses which of the other player's names UpdateName shows; it is not used when the row
        /// is the local player and m_MyName is non-empty.
        /// </summary>
        public enum eNameType
        {
            FIRST_NAME,
            LAST_NAME,
            FULL_NAME
        }

        protected cSocialPlayer m_SocialPlayer;
        protected cLeaderboardDisplay.eLeaderboardDisplayType m_DisplayType;
        protected CanvasGroup m_CanvasGroup;
        public Image m_Avatar;
        [Tooltip("If you want a different background for you, put the game object holding that background here")]
        public GameObject m_MeBackgroundVarient;
        [Tooltip("If you want a different background for friends, put the game object holding that background here")]
        public GameObject m_FriendBackgroundVarient;
		public TextMeshProUGUI m_PlayerName;
        [FormerlySerializedAs("m_TestText")]
        [Tooltip("This is useful when the usual font doesn't support all characters (i.e. great for leaderboards with foreign characters)")]
        public Text m_AlternateFontText;
        public eNameType m_NameType;
		public TextMeshProUGUI m_Score;
		public TextMeshProUGUI m_Rank;
		protected eSocialType m_SocialType;
        protected Texture2D m_Texture;
        [Tooltip("If the score is 0, display this object")]
        public GameObject m_NoScoreSetObject;
        protected string m_LeaderboardName = string.Empty;
        [Tooltip("If this is you, what name should be displayed (leave blank if you want to use the name that comes from the social service you're connected to")]
        public string m_MyName = "Me";

        public bool m_IncludeCommaSeperatorInScore = true;

        #region Unity Virtual Functions
        private void Start()
        {
            SetCanvasGroup();
        }
        #endregion

        #region Protected Functions

        private void SetCanvasGroup()
        {
            // The CanvasGroup is looked up only when none is already assigned, so a value set
            // beforehand is kept; GetComponent gives null if the object has no CanvasGroup.
            if(m_CanvasGroup == null)
                m_CanvasGroup = GetComponent<CanvasGroup>();
        }

        #endregion

        #region Public Virtual Functions

        public virtual void ResetToDefault()
        {
            m_SocialType = eSocialType.SOCIAL_INVALID;

            if (m_Avatar != null)
            {
                m_Avatar.sprite = null;
            }

            if (m_Texture != null)
            {
                m_Texture = null;
            }

            if (m_PlayerName != null)
            {
                m_PlayerName.text = string.Empty;
            }

            if (m_Score != null)
            {
                m_Score.text = string.Empty;
            }

            if (m_Rank != null)
            {
                m_Rank.text = string.Empty;
            }

            m_LeaderboardName = string.Empty;
        }

        public virtual void ChangeSocialPlayer(cSocialPlayer socialPlayer, eSocialType socialType, int rank, cLeaderboardDisplay.eLeaderboardDisplayType displayType, string leaderboardName, int historyIndex = 0)
        {
            // Stored before the null check so that a null player leaves m_SocialPlayer null, which
            // makes IsPlayerValid return false; ResetToDefault itself does not clear the player.
            m_SocialPlayer = socialPlayer;

            if (m_SocialPlayer == null)
            {
                ResetToDefault();
            }
            else
            {
                m_LeaderboardName = leaderboardName;
                m_DisplayType = displayType; //if DisplayType = 1, Get data from the Score History(you input what score history), else 0, get data from High Score(input the highscore)
                UpdateName(socialType);
                ChangeSocialType(socialType);
                UpdateAvatar(socialType);
                UpdateName(socialType);
                // Reads the m_DisplayType set above; with SOCIAL_HIGHSCORES_ONLY, historyIndex is
                // ignored and the highscore for leaderboardName is shown.
                UpdateScore(m_LeaderboardName, historyIndex);
                UpdateRank(rank);
                UpdateBackgrounds();

            }
        }

        public virtual void ChangeSocialType(eSocialType socialType)
        {            
            m_SocialType = socialType;            
        }

		public virtual void UpdateName(eSocialType socialType)
		{
            if (m_SocialPlayer != null && m_PlayerName != null)
            {
          
                // This is a reference comparison with the manager's local player; when m_MyName is
                // empty the local player falls through to the name-type switch like anyone else.
                if (m_SocialPlayer == Main.SocialPlayerManager.GetMe() && !string.IsNullOrEmpty(m_MyName))
                {
                   m_PlayerName.text = m_MyName;
                }
                else
                {
                    switch (m_NameType)
                    {
                        case eNameType.FIRST_NAME:
                            m_PlayerName.text = m_SocialPlayer.GetFirstName(socialType);
                           break;
                        case eNameType.LAST_NAME:
                            m_PlayerName.text = m_SocialPlayer.GetLastName(socialType);
                            break;
                        case eNameType.FULL_NAME:
                            m_PlayerName.text = m_SocialPlayer.GetFullName(socialType);
                            break;
                    }
                }
            }

            // When an alternate-font Text is assigned, the resolved name moves into it and the
            // TextMeshPro field is emptied, so the name appears only once; this also means the
            // placeholder check below finds an empty string and does nothing in that setup.
            if(m_AlternateFontText != null && m_PlayerName != null)
            {
                m_PlayerName.ForceMeshUpdate();
                m_AlternateFontText.text = m_PlayerName.text;
              
                m_PlayerName.text = string.Empty;
            }

            if(m_PlayerName != null)
            {
                // Any name starting with the raw marker is replaced by a readable placeholder,
                // then the mesh is rebuilt.
                if(m_PlayerName.text.StartsWith("WaitingForName"))
                {
                    m_PlayerName.text = "Waiting For Name";
                    m_PlayerName.ForceMeshUpdate();
                }
            }
        }

        public virtual void UpdateAvatar(eSocialType socialType)
		{
            if(m_SocialPlayer != null && m_Avatar != null)
            {
                // GetAvatar fills m_Texture by ref, and a sprite is built only when it returns
                // true; otherwise the previous sprite stays. The rect covers the whole texture
                // with a centred pivot, e.g. a 128x128 texture gives a 128x128 sprite pivoted at
                // (0.5, 0.5).
                if (m_SocialPlayer.GetAvatar(socialType, ref m_Texture))
                    m_Avatar.sprite = Sprite.Create(m_Texture, new Rect(0.0f, 0.0f, m_Texture.width, m_Texture.height), new Vector2(0.5f, 0.5f));
            }
        }

        public void UpdateScore(string leaderboardName, int historyIndex)
        {
            //will check if it's score history or highscore
            if (m_SocialPlayer != null && m_Score != null)
            {
                int score = 0;
                if (m_DisplayType == cLeaderboardDisplay.eLeaderboardDisplayType.SOCIAL_HIGHSCORES_ONLY)
                {
                    score = m_SocialPlayer.GetHighscore(leaderboardName);
                }
                else
                {
                    score = m_SocialPlayer.GetScore(leaderboardName, historyIndex);
                }

                if (m_IncludeCommaSeperatorInScore)
                {
                    // The format groups thousands and always shows at least one digit, e.g.
                    // 1234567 gives "1,234,567" under a culture that uses commas, and 0 gives "0";
                    // the SetText branch writes plain digits.
                    m_Score.text = score.ToString("#,##0");
                }
                else
                {
                    m_Score.SetText("{0}", score);
                }

                // The no-score object is shown only when the score is exactly zero; negative
                // scores count as set.
                if (score == 0)
				{
					if(m_NoScoreSetObject != null)
						m_NoScoreSetObject.SetActive(true);
				}
				else
				{
					if(m_NoScoreSetObject != null)
						m_NoScoreSetObject.SetActive(false);
				}
            }
        }
        
        /// <summary>
        /// Writes a caller-supplied score without reading the player or toggling
        /// m_NoScoreSetObject, but still does nothing unless a player is set.
        /// </summary>
        public void UpdateScore(int score)
        {
            if (m_SocialPlayer != null && m_Score != null)
            {              

                if (m_IncludeCommaSeperatorInScore)
                {
                    m_Score.text = score.ToString("#,##0");
                }
                else
                {
                    m_Score.SetText("{0}", score);
                }

          
            }
        }

        public void UpdateRank(int rank)
		{
            // The rank is written as a plain integer with no separators.
            if (m_SocialPlayer != null && m_Rank != null)
                m_Rank.text = rank.ToString();
        }

        public void UpdateBackgrounds()
        {
            // Both variants must be assigned, or neither is toggled; a null player is shown with
            // the friend background.
            if(m_MeBackgroundVarient != null && m_FriendBackgroundVarient != null)
            {
                if (m_SocialPlayer == null)
                {
                    m_FriendBackgroundVarient.SetActive(true);
                    m_MeBackgroundVarient.SetActive(false);
                }
                else if (m_SocialPlayer == Main.SocialPlayerManager.GetMe())
                {
                    m_FriendBackgroundVarient.SetActive(false);
                    m_MeBackgroundVarient.SetActive(true);
                }
                else
                {
                    m_FriendBackgroundVarient.SetActive(true);
                    m_MeBackgroundVarient.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Determines whether this instance is player valid.
        /// </summary>
        /// <returns><c>true</c> if this instance is player valid; otherwise, <c>false</c>.</returns>
        public virtual bool IsPlayerValid()
        {
            return m_SocialPlayer != null;
        }

        /// <summary>
        /// Determines whether this instance is texture valid.
        /// </summary>
        /// <returns><c>true</c> if this instance is texture valid; otherwise, <c>false</c>.</returns>
        public bool IsTextureValid()
        {
            // Relies on Unity's implicit Object-to-bool conversion, which is true only when a
            // texture is assigned and not destroyed.
            return m_Texture;
        }

        /// <summary>
        /// Sets the visible.
        /// </summary>
        /// <param name="visible">If set to <c>true</c> visible.</param>
        public void SetVisible(bool visible)
        {
            // Toggles the whole GameObject, so Start, and the CanvasGroup lookup with it, runs
            // only after the object is first active.
            gameObject.SetActive(visible);
        }      
        #endregion
    }
}
