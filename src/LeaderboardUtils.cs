using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Ranks the stored users for the leaderboard.
/// </summary>
public static class LeaderboardUtils
{
    /// <summary>
    /// Every stored user, best first, by that level's score or by totalScore for -1. Equal scores
    /// keep the stored order.
    /// </summary>
    public static List<UserData> GetLeaderboard(int pLevelIndex = -1)
    {
        List<UserData> lUsers = UserManager.GetStoredUsers();

        if (pLevelIndex < 0)
        {
            return lUsers.OrderByDescending(u => u.totalScore).ToList();
        }

        return lUsers.OrderByDescending(u => u.levelStats[pLevelIndex].score).ToList();
    }
}
