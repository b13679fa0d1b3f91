// Stand-in for the Android platform's game sign-in service (the native social back end behind NativeSocialAgent).
// The service is not rebuilt: signing in and out is immediate, nothing is shown, and the achievements and scores the
// game hands over are kept in memory, where a test can read them. It registers itself as the game's agent on Android,
// as cGameCenterManager does on iOS.
using System.Collections.Generic;
using ElneRex.ZendeNor;
using UnityEngine;

public class AndroidSocialAgent : MonoBehaviour, NativeSocialAgent
{
	public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
	public readonly Dictionary<string, int> Scores = new Dictionary<string, int>();
	bool m_LoggedIn;
	readonly List<cNativeSocialLeaderboard> m_Leaderboards = new List<cNativeSocialLeaderboard>();

	void Awake()
	{
#if UNITY_ANDROID
		cNativeSocial.Agent = this;
#endif
	}

	public string SocialName { get { return "Play Games"; } }
	public bool IsLoggedIn() { return m_LoggedIn; }
	public bool IsBusy() { return false; }
	public void DoLogInButtonAction() { m_LoggedIn = true; Debug.Log("[Sign-in] signed in"); }
	public void DoLogOutButtonAction() { m_LoggedIn = false; Debug.Log("[Sign-in] signed out"); }
	public void ShowGame() { }
	public void ShowLeaderboard(string leaderboard) { }
	public void ShowAchievements() { }
	public void ClearAllLoadedLeaderboards() { m_Leaderboards.Clear(); }
	public void ClearGlobalLoadedLeaderboards() { m_Leaderboards.RemoveAll(l => l.m_PlayerScope == cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL); }
	public void ClearLoadedLeaderboard(string name, bool reload) { m_Leaderboards.RemoveAll(l => l.m_Name == name); }

	public cNativeSocialLeaderboard GetLeaderboardWithName(string name, bool useScopeFilter = false, cNativeSocialManager.eLeaderboardPlayerScope scopeFilter = cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL)
	{
		cNativeSocialLeaderboard found = m_Leaderboards.Find(l => l.m_Name == name && (!useScopeFilter || l.m_PlayerScope == scopeFilter));
		if (found == null)
			m_Leaderboards.Add(found = new cNativeSocialLeaderboard { m_Name = name, m_PlayerScope = scopeFilter });
		return found;
	}

	public void GetLeaderboardScores(cNativeSocialLeaderboard leaderboard) { }

	public void SubmitScore(string name, int score, int additionalData)
	{
		if (m_LoggedIn)
			Scores[name] = score;
	}

	public void SubmitAchievement(string achievementId, double percentageComplete, bool showNotification = false)
	{
		if (m_LoggedIn)
			Achievements[achievementId] = percentageComplete;
	}

	public void SubmitAchievements(Dictionary<string, double> achievementProgress, bool showNotification = false)
	{
		foreach (KeyValuePair<string, double> achievement in achievementProgress)
			SubmitAchievement(achievement.Key, achievement.Value, showNotification);
	}

	public void ResetAchievements() { Achievements.Clear(); }
}
