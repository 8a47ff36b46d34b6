/*
 * Calls the score, user and event-list helpers directly, without a scene except where the loader
 * needs the project folder. The user tests chain Login, the record setters and the readers, and
 * switching users shows which values belong to one user and which reach users.json. They expect to
 * start with no stored users and no users.json under _DataDir. The checks on the name, the best
 * score and the total all read back through GetStoredUsers.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the game's plain helpers, through their public methods: the score's edges, users
/// and their records in users.json, and the event list tool with no list saved.
/// </summary>
public class RulesData : GameTest
{
    #region Score

    [Fact]
    public void ScoreIsNeverNegative_AndAZeroMaxTimeOrTotalGivesNoPointsForIt()
    {
        // The expected 0 is the floor: whatever these inputs would give, the result is not allowed
        // below zero.
        Assert.Equal(0, ScoreManager.GetScore(2000f, 999f, 0, 6));
        // A zero in the last argument still gives a full 1000, so that zero must not divide or
        // cancel the other points.
        Assert.Equal(1000, ScoreManager.GetScore(0f, 999f, 5, 0));
        // Likewise a zero second argument yields 500 rather than failing or collapsing to zero.
        Assert.Equal(500, ScoreManager.GetScore(10f, 0f, 3, 6));
    }

    #endregion

    #region Users

    [Fact]
    public void NobodyConnectedStoresNothing()
    {
        // An empty name connects nobody, so the three writes after it must do nothing: no
        // users.json appears and the reads return defaults, a zero checkpoint and no collectibles.
        UserManager.Login("");
        UserManager.SetLevelRecords(0, 10f, 1, 500, Vector3.one, new List<bool> { true }, new List<bool>());
        UserManager.SetLevelCheckpoint(0, Vector3.one);

        Assert.False(UserManager.IsUserConnected());
        Assert.False(File.Exists(Path.Combine(_DataDir, UserManager.USERS_FILE)));
        Assert.Empty(UserManager.GetStoredUsers());
        Assert.Equal(Vector3.zero, UserManager.GetLastLevelCheckpoint(0));
        Assert.Empty(UserManager.GetLevelCollectibles(0));
    }

    [Fact]
    public void RecordsKeepBestScoreSumLevelsAndSurviveAReload()
    {
        UserManager.Login("ann");
        UserManager.SetLevelRecords(0, 100f, 3, 500, new Vector3(12f, 1.5f, 0f), new List<bool> { true, false }, new List<bool>());
        // The second run scores 300 below the first's 500, so the best score stays 500. Time 200,
        // coins 1, the checkpoint at 108 and the collectibles { false, true } are expected from
        // this later run.
        UserManager.SetLevelRecords(0, 200f, 1, 300, new Vector3(108f, 1.5f, 0f), new List<bool> { false, true }, new List<bool>());
        // Level 1 adds 250, so the total expected below is 500 + 250 = 750, summing each level's
        // best score and not the 800 of every run.
        UserManager.SetLevelRecords(1, 50f, 2, 250, Vector3.zero, new List<bool>(), new List<bool>());
        // Logging in as bob must not carry ann's checkpoint or collectibles over.
        UserManager.Login("bob");

        Assert.Equal(Vector3.zero, UserManager.GetLastLevelCheckpoint(0));
        Assert.Empty(UserManager.GetLevelCollectibles(0));

        // Logging ann back in reads her data again, so the values checked below are those the save
        // kept.
        UserManager.Login("ann");
        List<UserData> lUsers = UserManager.GetStoredUsers();
        UserData lAnn = lUsers.Find(pUser => pUser.username == "ann");

        Assert.Equal(2, lUsers.Count);
        Assert.Equal(500, lAnn.levelStats[0].score);
        Assert.Equal(200f, lAnn.levelStats[0].time);
        Assert.Equal(1, lAnn.levelStats[0].coins);
        Assert.Equal(750, lAnn.totalScore);
        Assert.Equal(new Vector3(108f, 1.5f, 0f), UserManager.GetLastLevelCheckpoint(0));
        Assert.Equal(new List<bool> { false, true }, UserManager.GetLevelCollectibles(0));

        // Setting the checkpoint alone and reloading shows that it is stored too, and that the
        // total of 750 is left as it was.
        UserManager.SetLevelCheckpoint(0, Vector3.zero);
        UserManager.Login("ann");

        Assert.Equal(Vector3.zero, UserManager.GetLastLevelCheckpoint(0));
        Assert.Equal(750, UserManager.GetStoredUsers().Find(pUser => pUser.username == "ann").totalScore);
    }

    #endregion

    #region Event list tool

    [Fact]
    public void MissingEventListLoadsEmpty()
    {
        // The loader runs inside InProjectFolder, where the test expects no saved event list, and
        // must give an empty list, not null.
        InProjectFolder(() =>
        {
            List<string> lEvents = ScriptableObject.CreateInstance<EConfigLoader>().LoadEvents();
            Assert.NotNull(lEvents);
            Assert.Empty(lEvents);
        });
    }

    #endregion
}
