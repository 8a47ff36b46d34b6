using Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 24: LevelTwo's boss room, from the boss door checkpoint to the end of the chase.
/// </summary>
public class BossTests : GameTest
{
    #region Helpers

    /// <summary>
    /// Runs toward x until the player reaches it.
    /// </summary>
    private static void RunTo(float pX)
    {
        float lSide = Mathf.Sign(pX - PlayerPos.x);
        Do(lSide > 0f ? "touch 400 200" : "touch 0 200");

        for (int i = 0; i < 600 && (pX - PlayerPos.x) * lSide > 0f; i++)
        {
            Do("frames 1");
        }

        Do("untouch");
    }

    /// <summary>
    /// Sacrifices to stand under the ceiling, then strikes the prisoner hanging there; checks the
    /// boss shakes the camera and stops, struck.
    /// </summary>
    private static void StrikeFromTheCeiling()
    {
        Do("press E", "frames 60");
        Assert.Equal(PlayerGravityMode.GravityState.Inverse, Player.Instance.PlayerGravityModeRef.CurrentGravity);
        Do("press E");
        Assert.Equal(PlayerGravityMode.GravityState.Normal, Player.Instance.PlayerGravityModeRef.CurrentGravity);
        Assert.Equal(0f, BossMovement.Instance._movementTimeScale);
        Assert.NotEqual(new Vector3(0f, 3f, -10f), Camera.main.transform.localPosition);
    }

    #endregion

    [Fact]
    public void Job24_BossFight_ThreeStrikesThroughThreePhases_ThenTheChaseEndsTheLevel()
    {
        Load("LevelTwo");
        Transform lBoss = Any("Boss").transform;
        PutPlayer(10f);
        RunTo(49.6f);
        Assert.Equal(16f, Any("BossEntryDoor").transform.position.y, 2);
        Assert.False(Shown("BossCoin"));
        Do("frames 100");
        Assert.True(Vector3.Distance(lBoss.position, PlayerPos) < 12f, "the boss came in to " + lBoss.position);

        // First strike: phase 2 turns the platforms and raises the spikes.
        StrikeFromTheCeiling();
        Do("frames 200");
        Assert.Equal(180f, Any("BossPlatform1").transform.eulerAngles.z, 1);
        Do("frames 30");
        RunTo(44.5f);
        Do("frames 400");
        Assert.Equal(LayerMask.NameToLayer("Killzone"), Any("BossSpike2").layer);
        // Inverted under the ceiling, the player is dropped back by the gravity attack.
        Do("press E", "frames 60");
        Assert.Equal(PlayerGravityMode.GravityState.Inverse, Player.Instance.PlayerGravityModeRef.CurrentGravity);
        Do("frames 200");
        Assert.Equal(PlayerGravityMode.GravityState.Normal, Player.Instance.PlayerGravityModeRef.CurrentGravity);

        // Second strike, on the next prisoner come down: phase 3 raises the pillar.
        RunTo(59.6f);
        Do("frames 100");
        StrikeFromTheCeiling();
        float lPillar = Any("BossPillar").transform.position.y;
        Do("frames 30");
        RunTo(58.5f);
        Do("frames 1100");
        Assert.Equal(lPillar + 4f, Any("BossPillar").transform.position.y, 2);

        // Third strike, on the last prisoner: the boss dies and the exit door drops.
        float lDoor = Any("BossDoor").transform.position.y;
        RunTo(69.6f);
        Do("frames 100");
        StrikeFromTheCeiling();
        Assert.True(BossManager.Instance.IsBossDead);
        Do("frames 120");
        Assert.Equal(lDoor - 9f, Any("BossDoor").transform.position.y, 2);

        // The chase: the first pickup slows time, the last one ends the boss and the level.
        RunTo(94f);
        Assert.Equal(0.5f, Time.timeScale);
        RunTo(120f);
        Do("frames 300");
        Assert.True(Shown("WinScreen"));
        Assert.Equal(3, LevelManager.coinsCollected);
        Do("frames 60");
        Assert.Equal("TitleCard", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Job24_ADeathResetsTheBossItsPlatformsAndSpikes_AndTheRoomCanBeCrossedAgain()
    {
        Load("LevelTwo");
        Transform lBoss = Any("Boss").transform;
        Vector3 lHome = lBoss.position;
        PutPlayer(10f);
        RunTo(49.6f);
        Do("frames 100");
        StrikeFromTheCeiling();

        // A death right after the platforms' first turn: sacrificed out from under the ceiling.
        RunTo(30f);
        Do("press E", "frames 30");
        Assert.Equal(180f, Any("BossPlatform1").transform.eulerAngles.z, 1);
        Do("frames 300");
        Assert.Equal(14f, PlayerPos.x);
        Assert.Equal(lHome, lBoss.position);
        Assert.False(BossMovement.Instance._IsBossStarted);
        Assert.True(Shown("BossCoin"));
        Assert.Equal(0f, Any("BossPlatform1").transform.eulerAngles.z, 1);

        // A death on the raised spikes: the reset lowers them.
        RunTo(49.6f);
        Do("frames 100");
        StrikeFromTheCeiling();
        Do("frames 680");
        Assert.Equal(LayerMask.NameToLayer("Killzone"), Any("BossSpike2").layer);
        Do("touch 0 200", "frames 20", "untouch", "frames 200");
        Assert.Equal(new Vector3(14f, 1.5f, 0f), PlayerPos);
        RunTo(49.6f);
        Assert.True(PlayerPos.x >= 49.6f, "the player died on the way back, at " + PlayerPos.x);
    }
}
