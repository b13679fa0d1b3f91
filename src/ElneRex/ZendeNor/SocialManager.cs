/*
 * Declares the kinds of social backend and the contract a native social service implements. That
 * contract covers login state, showing game, leaderboard and achievement screens, clearing cached
 * leaderboards, and submitting scores and achievement progress.
 */
using UnityEngine;
using I2.Loc;

namespace ElneRex.ZendeNor
{
    public enum eSocialType
    {
        /// <summary>
        /// SOCIAL_INVALID is 0, so it is the value an unassigned eSocialType field holds.
        /// </summary>
        SOCIAL_INVALID,
        SOCIAL_SELF,
        SOCIAL_FACEBOOK,
        SOCIAL_NATIVE,
    }

    public interface NativeSocialAgent
    {
        string SocialName { get; }

        bool IsLoggedIn();

        bool IsBusy();

        void DoLogInButtonAction();

        void DoLogOutButtonAction();

        void ShowGame();

        void ShowLeaderboard(string leaderboard);

        void ShowAchievements();

        void ClearAllLoadedLeaderboards();

        void ClearGlobalLoadedLeaderboards();
 
        void ClearLoadedLeaderboard(string name, bool reload);

        /// <summary>
        /// Callers going through this interface get these default arguments, whatever defaults an
        /// implementing class declares.
        /// </summary>
        cNativeSocialLeaderboard GetLeaderboardWithName(string name, bool useScopeFilter = false, cNativeSocialManager.eLeaderboardPlayerScope scopeFilter = cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL);

        void GetLeaderboardScores(cNativeSocialLeaderboard leaderboard);

        void SubmitScore(string name, int score, int additionalData);

        void SubmitAchievement(string achievementId, double percentageComplete, bool showNotification = false);

        /// <summary>
        /// Batch form of SubmitAchievement, taking progress for several achievement ids in one
        /// call.
        /// </summary>
        void SubmitAchievements(System.Collections.Generic.Dictionary<string, double> achievementProgress, bool showNotification = false);

        void ResetAchievements();
    }
}
