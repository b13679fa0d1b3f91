/*
 * Serializable leaderboard type that adds nothing to cNativeSocialLeaderboard.
 */
using ElneRex.ZendeNor.Service;
using System;

namespace ElneRex.ZendeNor
{
    [Serializable]
    public class cGameCenterLeaderboard : cNativeSocialLeaderboard
    {
    }
}
