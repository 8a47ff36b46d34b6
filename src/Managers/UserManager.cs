using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// JsonUtility cannot read or write a bare list at top level, hence this wrapper.
/// </summary>
[System.Serializable]
public class UserDatabase
{
    public List<UserData> users = new List<UserData>();
}

/// <summary>
/// The connected user and the users stored in users.json under Application.persistentDataPath.
/// Nothing is written while nobody is connected.
/// </summary>
public static class UserManager
{
    #region Variables

    public const string USERS_FILE = "users.json";
    public const int LEVEL_COUNT = 2;
    private const string EMPTY_NAME_WARNING = "An empty name connects nobody.";

    private static UserData s_CurrentUser;

    private static string UsersPath => Path.Combine(Application.persistentDataPath, USERS_FILE);

    #endregion

    #region Connection

    /// <summary>
    /// Connects the stored user of that name, or creates and stores a new one. An empty name
    /// disconnects and logs a warning.
    /// </summary>
    public static void Login(string pName)
    {
        if (string.IsNullOrWhiteSpace(pName))
        {
            s_CurrentUser = null;
            Debug.LogWarning(EMPTY_NAME_WARNING);
            return;
        }

        s_CurrentUser = GetStoredUsers().Find(u => u.username == pName);

        if (s_CurrentUser == null)
        {
            s_CurrentUser = new UserData { username = pName };
            FillLevelStats(s_CurrentUser);
            SaveCurrentUser();
        }
    }

    public static bool IsUserConnected()
    {
        return s_CurrentUser != null;
    }

    #endregion

    #region Getters

    /// <summary>
    /// A copy of the connected user's collected flags for the level; empty when there are none.
    /// </summary>
    public static List<bool> GetLevelCollectibles(int pLevelIndex)
    {
        LevelStats lStats = GetLevelStats(pLevelIndex);
        return lStats != null && lStats.collectibles != null ? new List<bool>(lStats.collectibles) : new List<bool>();
    }

    /// <summary>
    /// A copy of the connected user's visited checkpoint flags for the level; empty when there are none.
    /// </summary>
    public static List<bool> GetLevelCheckpoints(int pLevelIndex)
    {
        LevelStats lStats = GetLevelStats(pLevelIndex);
        return lStats != null && lStats.checkpoints != null ? new List<bool>(lStats.checkpoints) : new List<bool>();
    }

    /// <summary>
    /// Zero when nobody is connected or no checkpoint is saved for the level.
    /// </summary>
    public static Vector3 GetLastLevelCheckpoint(int pLevelIndex)
    {
        LevelStats lStats = GetLevelStats(pLevelIndex);
        return lStats != null ? lStats.checkpoint : Vector3.zero;
    }

    /// <summary>
    /// Every user in users.json, in stored order, each with one LevelStats per level. Empty when
    /// the file does not exist.
    /// </summary>
    public static List<UserData> GetStoredUsers()
    {
        if (!File.Exists(UsersPath))
        {
            return new List<UserData>();
        }

        UserDatabase lDatabase = JsonUtility.FromJson<UserDatabase>(File.ReadAllText(UsersPath));
        List<UserData> lUsers = lDatabase != null && lDatabase.users != null ? lDatabase.users : new List<UserData>();

        for (int i = 0; i < lUsers.Count; i++)
        {
            FillLevelStats(lUsers[i]);
        }

        return lUsers;
    }

    #endregion

    #region Setters

    /// <summary>
    /// Saves the run's progress for the level. The level keeps its best score and totalScore is
    /// the sum of the level scores.
    /// </summary>
    public static void SetLevelRecords(int pLevelIndex, float pTime, int pCoins, int pScore, Vector3 pCheckpoint, List<bool> pCollectibles, List<bool> pCheckpoints)
    {
        LevelStats lStats = GetLevelStats(pLevelIndex);

        if (lStats == null)
        {
            return;
        }

        lStats.time = pTime;
        lStats.coins = pCoins;
        lStats.score = Mathf.Max(lStats.score, pScore);
        lStats.checkpoint = pCheckpoint;
        lStats.collectibles = new List<bool>(pCollectibles);
        lStats.checkpoints = new List<bool>(pCheckpoints);

        s_CurrentUser.totalScore = 0;

        for (int i = 0; i < s_CurrentUser.levelStats.Count; i++)
        {
            s_CurrentUser.totalScore += s_CurrentUser.levelStats[i].score;
        }

        SaveCurrentUser();
    }

    public static void SetLevelCheckpoint(int pLevelIndex, Vector3 pCheckpoint)
    {
        LevelStats lStats = GetLevelStats(pLevelIndex);

        if (lStats == null)
        {
            return;
        }

        lStats.checkpoint = pCheckpoint;
        SaveCurrentUser();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Null when nobody is connected or the index is not a level.
    /// </summary>
    private static LevelStats GetLevelStats(int pLevelIndex)
    {
        if (s_CurrentUser == null || pLevelIndex < 0 || pLevelIndex >= s_CurrentUser.levelStats.Count)
        {
            return null;
        }

        return s_CurrentUser.levelStats[pLevelIndex];
    }

    /// <summary>
    /// Gives a user missing entries one empty LevelStats per level.
    /// </summary>
    private static void FillLevelStats(UserData pUser)
    {
        if (pUser.levelStats == null)
        {
            pUser.levelStats = new List<LevelStats>();
        }

        while (pUser.levelStats.Count < LEVEL_COUNT)
        {
            pUser.levelStats.Add(new LevelStats());
        }
    }

    /// <summary>
    /// Rereads the file and replaces the connected user's entry in it, so users stored meanwhile
    /// are kept.
    /// </summary>
    private static void SaveCurrentUser()
    {
        List<UserData> lUsers = GetStoredUsers();
        int lIndex = lUsers.FindIndex(u => u.username == s_CurrentUser.username);

        if (lIndex >= 0)
        {
            lUsers[lIndex] = s_CurrentUser;
        }
        else
        {
            lUsers.Add(s_CurrentUser);
        }

        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(UsersPath, JsonUtility.ToJson(new UserDatabase { users = lUsers }, true));
    }

    #endregion
}
