/*
 * Drives LevelOne through the host's command lines with GameTest's Do, then reads the result back
 * from live scene objects, the player singleton and static managers. Each fact starts from
 * GameTest's reset, so coins, checkpoints and stored users begin empty. Several facts call Load
 * again partway through to start a second case from a fresh scene. Frame counts decide how far
 * play has gone when an assertion reads state, so changing one moves where the player is when it
 * is checked. PlayLevelOneAs goes through the TitleCard login so that checkpoints save records for
 * that user.
 */
using Managers;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs 6 to 23 and 25: playing LevelOne. Where a job sits far along the run, the player is put
/// just before it, as a tester's shortcut; everything after is the game's own code.
/// </summary>
public class LevelOneTests : GameTest
{
    #region Helpers

    /// <summary>
    /// Logs in from the TitleCard and picks level one, as a player starts a saved run.
    /// </summary>
    private static void PlayLevelOneAs(string pName)
    {
        // Load runs the title scene's first frame, so its buttons can be clicked at once.
        Load("TitleCard");
        // The two frames after the clicks let the level run before the caller's first command, so
        // the player exists when the caller reads it.
        Do("type UsernameField " + pName, "click Login", "click Play", "click Level1", "frames 2");
    }

    #endregion

    #region Moving

    [Fact]
    public void Job06_JoystickRunsAndFacesThatWay_StopsOnRelease_AndWallsStopIt()
    {
        Load("LevelOne");
        // Touching at x 400 runs right and at x 0 runs left, the same pair RunTo picks by side; a
        // positive localScale.x means facing right.
        Do("touch 400 200", "frames 20");
        float lX = PlayerPos.x;
        Assert.True(lX > 1f);
        Assert.True(Player.Instance.transform.localScale.x > 0f);

        // Two frames after release let the player come to rest; the ten that follow must leave x
        // exactly unchanged.
        Do("untouch", "frames 2");
        lX = PlayerPos.x;
        Do("frames 10");
        Assert.Equal(lX, PlayerPos.x);

        Do("touch 0 200", "frames 20");
        Assert.True(PlayerPos.x < lX);
        Assert.True(Player.Instance.transform.localScale.x < 0f);
        // A hundred frames of running left reach the left wall; twenty more with the touch still
        // held must not move x at all.
        Do("frames 100");
        lX = PlayerPos.x;
        Do("frames 20");
        Assert.Equal(lX, PlayerPos.x);
        Assert.True(lX > -9.5f && lX < -8f, "stopped by the left wall at " + lX);
    }

    [Fact]
    public void Job07_JumpDoubleJumpBufferedJump_WallSlideAndWallJump()
    {
        Load("LevelOne");
        // After ten frames of a Space jump the player is above y 3.
        Do("press Space", "frames 10");
        Assert.True(PlayerPos.y > 3f);
        // The button jump in the air is the second jump; the third press after it is refused while
        // falling, leaving jumpCount at 2.
        Do("click JumpButton", "frames 11");
        Assert.Equal(2, Player.Instance.jumpCount);
        Do("press Space");
        Assert.Equal(2, Player.Instance.jumpCount);
        Assert.Equal("DoActionFalling", Mode);
        // That third press, just before landing, is kept and jumps on landing.
        Do("frames 12");
        Assert.Equal("DoActionJumping", Mode);
        Assert.Equal(1, Player.Instance.jumpCount);

        // Landing, running left into the wall and jumping with Space held leaves the player
        // sliding down the wall.
        Do("frames 40", "touch 0 200", "frames 100", "press Space", "hold Space", "frames 40", "release Space");
        Assert.Equal("DoActionWallSlide", Mode);
        float lY = PlayerPos.y;
        Do("frames 10");
        // The slide descends 0.4 in ten frames, compared to two decimals.
        Assert.Equal(lY - 0.4f, PlayerPos.y, 2);
        Do("press Space", "frames 10");
        Assert.True(PlayerPos.x > -7.5f, "pushed off the wall to " + PlayerPos.x);

        // A press on a frame that runs no physics step, as at a high frame rate, still jumps.
        Load("LevelOne");
        // Set after Load, so the fresh scene's first frame has already run at the default step.
        Time.fixedDeltaTime = 0.04f;
        Do("press Space", "frames 2");
        Assert.Equal(1, Player.Instance.jumpCount);
    }

    #endregion

    #region Gravity, death, checkpoints, coins

    [Fact]
    public void Job08_SacrificeInvertsGravity_AndStrikingThePrisonerGivesNormalGravityBack()
    {
        Load("LevelOne");
        // At x 97 a prisoner hangs from the ceiling above; the two frames let the placement settle
        // before E.
        PutPlayer(97f);
        Do("frames 2", "press E");
        Assert.Equal(PlayerGravityMode.GravityState.Inverse, Player.Instance.PlayerGravityModeRef.CurrentGravity);
        // The sacrifice slows time to 0.2, and within 45 frames it is back at 1.
        Assert.Equal(0.2f, Time.timeScale);
        Do("frames 45");
        Assert.Equal(1f, Time.timeScale);
        // A negative localScale.y is the flipped sprite of inverse gravity.
        Assert.True(Player.Instance.transform.localScale.y < 0f);
        Assert.Equal(0.5f, Vignette.Instance.radius);
        Assert.True(PlayerPos.y > 5.5f, "under the ceiling");
        // Every hinge holds the prisoner before the strike; after it, Assert.Single requires
        // exactly one disabled hinge.
        Assert.All(Any("PrisonerBody").GetComponents<HingeJoint2D>(), pHinge => Assert.True(pHinge.enabled));

        Do("press E");
        Assert.Equal(PlayerGravityMode.GravityState.Normal, Player.Instance.PlayerGravityModeRef.CurrentGravity);
        Assert.True(Player.Instance.transform.localScale.y > 0f);
        Assert.Single(Any("PrisonerBody").GetComponents<HingeJoint2D>(), pHinge => !pHinge.enabled);
        Do("frames 40");
        Assert.Equal(1f, Vignette.Instance.radius);
        Assert.True(PlayerPos.y < 2f);
    }

    [Fact]
    public void Job09_KillZoneStopsTime_ThenRespawnsAtTheCheckpointWithTheCoinBack()
    {
        Load("LevelOne");
        // Eighty-five frames running right collect the super coin and the coin, so 10 + 1 shows as
        // "11".
        Do("touch 400 200", "frames 85");
        Assert.Equal("11", TextOf("CoinsText"));
        Assert.Equal(1f, Time.timeScale);
        // Fifteen more frames reach the kill zone, where time stops and the death animation plays.
        Do("frames 15", "untouch");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("PlayerDeathAnimation", PlayerAnimator.currentState);
        Vector3 lDeath = PlayerPos;
        Do("frames 50");
        // Through fifty frames of stopped time the player does not move.
        Assert.Equal(lDeath, PlayerPos);
        Assert.Equal(0f, Time.timeScale);

        // Fifteen more frames respawn at Checkpoint1's (12, 1.5, 0); the coin is shown again and
        // the count drops back to 10, while the super coin stays taken and no lose screen opens.
        Do("frames 15");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new Vector3(12f, 1.5f, 0f), PlayerPos);
        Assert.True(Shown("Coin"));
        Assert.False(Shown("SuperCoin"));
        Assert.Equal("10", TextOf("CoinsText"));
        Assert.False(Shown("LooseScreen"));
    }

    [Fact]
    public void Job09_DeathBeforeAnyCheckpoint_ShowsTheLoseScreenAndTakesTheSuperCoinBack()
    {
        // The super coin's 10 come off the HUD, not 1.
        Load("LevelOne");
        // Forty-five frames reach only the super coin, so the HUD reads 10.
        Do("touch 400 200", "frames 45", "untouch");
        Assert.Equal("10", TextOf("CoinsText"));
        // Sacrificed with no ceiling above, the player falls up into the sky's kill zone.
        Do("press E", "frames 160");
        Assert.Equal(0f, Time.timeScale);
        // With no checkpoint reached, the lose screen replaces the HUD, the count falls to 0 and
        // the super coin returns.
        Do("frames 60");
        Assert.True(Shown("LooseScreen"));
        Assert.False(Shown("GameHudView"));
        Assert.Equal("0", TextOf("CoinsText"));
        Assert.True(Shown("SuperCoin"));
    }

    [Fact]
    public void Job10_CheckpointLightsAndSavesTheConnectedUsersRecords()
    {
        // Seventy frames running right light Checkpoint1, and LevelOneRecord reads bob's LevelOne
        // entry back from the stored users.
        PlayLevelOneAs("bob");
        Do("touch 400 200", "frames 70", "untouch");
        Assert.Equal("CheckpointOn", Any("Checkpoint1").GetComponent<Animator>().CurrentState);

        LevelStats lRecord = LevelOneRecord("bob");
        Assert.Equal(new Vector3(12f, 1.5f, 0f), lRecord.checkpoint);
        Assert.Equal(1, lRecord.coins);
        Assert.True(lRecord.time > 1f && lRecord.time < 2f, "time " + lRecord.time);
        Assert.True(lRecord.score > 0);
        // Only the first of the level's two collectibles is marked as taken in the record.
        Assert.Equal(new[] { true, false }, lRecord.collectibles);
        // The first stored user's totalScore must equal this one record's score.
        Assert.Equal(lRecord.score, UserManager.GetStoredUsers()[0].totalScore);
    }

    [Fact]
    public void Job11_CoinAddsOne_SuperCoinAddsTen()
    {
        Load("LevelOne");
        // The count starts at "0" because GameTest zeroes coinsCollected.
        Assert.Equal("0", TextOf("CoinsText"));
        Do("touch 400 200", "frames 60");
        Assert.Equal("10", TextOf("CoinsText"));
        Assert.False(Shown("SuperCoin"));
        Do("frames 45");
        Assert.Equal("11", TextOf("CoinsText"));
        Assert.False(Shown("Coin"));
    }

    [Fact]
    public void Job12_TimerCountsDownFrom999()
    {
        Load("LevelOne");
        // The timer shows 999 after the first frame and 997 after a hundred more.
        Assert.Equal("999", TextOf("TimerText"));
        Do("frames 100");
        Assert.Equal("997", TextOf("TimerText"));
    }

    #endregion

    #region Win, pause, screens

    [Fact]
    public void Job13_WinCheckpointShowsTheWinScreen_ClosesTheVignette_LoadsLevelTwo_AndClearsTheSavedCheckpoint()
    {
        // The win screen shows, and a finished level starts again at its start.
        PlayLevelOneAs("bob");
        // From x 154 forty frames of running right reach the win checkpoint.
        PutPlayer(154f);
        Do("touch 400 200", "frames 40", "untouch");
        Assert.True(Shown("WinScreen"));
        Assert.False(Shown("GameHudView"));
        // Held in a local so the same vignette is read again after LevelTwo loads; its radius is
        // under 1 at once and 0 after sixty frames.
        Vignette lVignette = Vignette.Instance;
        Assert.True(lVignette.radius < 1f);
        Do("frames 60");
        Assert.Equal("LevelTwo", SceneManager.GetActiveScene().name);
        Assert.Equal(0f, lVignette.radius);
        // Winning clears the saved checkpoint to zero.
        Assert.Equal(Vector3.zero, LevelOneRecord("bob").checkpoint);

        // The replay starts at (0, 1.5, 0), the level's start, not at a checkpoint.
        Load("TitleCard");
        Do("click Play", "click Level1", "frames 2");
        Assert.Equal(new Vector3(0f, 1.5f, 0f), PlayerPos);
        Assert.False(Shown("WinScreen"));
    }

    [Fact]
    public void Job14_PauseStopsTime_ReturnResumes_HomeGoesToTheTitleCard()
    {
        Load("LevelOne");
        // Paused, sixty frames leave the timer text unchanged and time stopped.
        Do("click PauseButton");
        Assert.True(Shown("PauseMenuView"));
        string lTimer = TextOf("TimerText");
        Do("frames 60");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(lTimer, TextOf("TimerText"));
        Do("click Return");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("GameHudView"));
        // E pressed during the pause leaves gravity normal.
        Do("click PauseButton", "press E", "frames 10");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(PlayerGravityMode.GravityState.Normal, Player.Instance.PlayerGravityModeRef.CurrentGravity);
        // Home restores timeScale to 1 and leaves no FMOD instance playing.
        Do("click Home", "frames 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("TitleCard", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain(FMODUnity.RuntimeManager.Instances, pSound => pSound.IsPlaying);
    }

    [Fact]
    public void Job15_WinAndLoseScreenButtons_GoHomeOrReplayTheLevel()
    {
        PlayLevelOneAs("bob");
        PutPlayer(154f);
        // Replay reloads LevelOne with the HUD shown and the player back at the start.
        Do("touch 400 200", "frames 40", "untouch", "click Replay", "frames 2");
        Assert.Equal("LevelOne", SceneManager.GetActiveScene().name);
        Assert.True(Shown("GameHudView"));
        Assert.Equal(new Vector3(0f, 1.5f, 0f), PlayerPos);

        PutPlayer(154f);
        Do("touch 400 200", "frames 40", "untouch", "click WinHome", "frames 2");
        Assert.Equal("TitleCard", SceneManager.GetActiveScene().name);

        Load("LevelOne");
        // As in Job09, E and 220 frames end on the lose screen; its home button restores time.
        Do("press E", "frames 220", "click LooseHome", "frames 2");
        Assert.Equal("TitleCard", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    #endregion

    #region Platforms, spikes, props

    [Fact]
    public void Job16_WaitingPlatformStartsWhenStoodOn_CarriesThePlayer_AndResetsOnRespawn()
    {
        Load("LevelOne");
        // After twenty frames the waiting platform is still at x 38, while the circular and path
        // platforms have already moved.
        Transform lPlatform = Any("MovingPlatform").transform;
        Vector3 lCircular = Any("CircularPlatform").transform.position;
        Vector3 lPath = Any("PathPlatform").transform.position;
        Do("frames 20");
        Assert.Equal(38f, lPlatform.position.x);
        Assert.NotEqual(lCircular, Any("CircularPlatform").transform.position);
        Assert.NotEqual(lPath, Any("PathPlatform").transform.position);

        // Placed at y 2.5 over x 38, the player stands on the platform; fifty frames carry both
        // past x 41.
        PutPlayer(38f, 2.5f);
        Do("frames 50");
        Assert.True(lPlatform.position.x > 41f);
        Assert.True(PlayerPos.x > 41f, "carried to " + PlayerPos.x);

        PutPlayer(18f);
        // The run from x 18 ends in a respawn, after which the platform is back at x 38 and stays
        // there with no one on it.
        Do("touch 400 200", "frames 40", "untouch", "frames 70");
        Assert.Equal(38f, lPlatform.position.x);
        Do("frames 20");
        Assert.Equal(38f, lPlatform.position.x);
    }

    [Fact]
    public void Job17_BreakingPlatformShakes_BreaksAfterASecond_HidesItsSpike_AndComesBack()
    {
        Load("LevelOne");
        // Standing on the breakable platform, ten frames of shaking move it off its rest position
        // (58, 0.75, 0).
        PutPlayer(58f, 2.5f);
        Do("frames 10");
        Assert.NotEqual(new Vector3(58f, 0.75f, 0f), Any("BreakablePlatformSolid").transform.position);
        // It is still whole at frame 40 and broken by frame 55; the parts show and the spike
        // hides.
        Do("frames 30");
        Assert.True(Shown("BreakablePlatformSolid"), "broken before a second");
        Do("frames 15");
        Assert.False(Shown("BreakablePlatformSolid"));
        Assert.True(Shown("BreakablePlatformParts"));
        Assert.False(Shown("BreakablePlatformSpike"));
        Do("frames 30");
        Assert.True(PlayerPos.y < 2f, "fell through");

        // Two hundred frames later the solid part, spike and spike base are back and the parts are
        // gone.
        Do("frames 200");
        Assert.True(Shown("BreakablePlatformSolid"));
        Assert.False(Shown("BreakablePlatformParts"));
        Assert.True(Shown("BreakablePlatformSpike"));
        Assert.True(Shown("BreakablePlatformSpikeBase"));

        // One that does not come back keeps its spike hidden.
        Load("LevelOne");
        // With _PlatformWillReassemble set to false through Scenes.Set, a hundred frames leave
        // both the solid part and its spike hidden.
        Scenes.Set(Any("BreakablePlatform").GetComponent<DestructiblePlatform>(), "_PlatformWillReassemble", false);
        PutPlayer(58f, 2.5f);
        Do("frames 100");
        Assert.False(Shown("BreakablePlatformSolid"));
        Assert.False(Shown("BreakablePlatformSpike"));
    }

    [Fact]
    public void Job18_DoubleJumpFlipsEverySpikeUpIntoAKillZone_AndDownAgain()
    {
        Load("LevelOne");
        Transform lSpikes = Any("Spikes").transform;
        Transform lPlatformSpike = Any("BreakablePlatformSpike").transform;
        float lY = lSpikes.position.y;
        // A double jump raises Spikes by 1 and puts both spike groups on the Killzone layer; the
        // forty frames before the second double jump let the player land.
        Do("press Space", "frames 10", "press Space", "frames 20");
        Assert.Equal(lY + 1f, lSpikes.position.y, 3);
        Assert.Equal(LayerMask.NameToLayer("Killzone"), lSpikes.gameObject.layer);
        Assert.Equal(LayerMask.NameToLayer("Killzone"), lPlatformSpike.gameObject.layer);

        Do("frames 40", "press Space", "frames 10", "press Space", "frames 20");
        // The second double jump lowers them and puts them back on Default.
        Assert.Equal(lY, lSpikes.position.y, 3);
        Assert.Equal(LayerMask.NameToLayer("Default"), lSpikes.gameObject.layer);
    }

    [Fact]
    public void Job19_PropsMove_CrushWallSlides_RockFallsAndRolls_ParallaxAndFollowerTrackTheCamera()
    {
        Load("LevelOne");
        Vector3 lRock = Any("FallingRock").transform.position;
        // A hundred and ten frames of running left: the crush wall reaches x 140, the rock has
        // fallen more than 5 and rolled right, and the light sits on the player.
        Do("touch 0 200", "frames 110");
        Assert.Equal(140f, Any("CrushWall").transform.position.x);
        Vector3 lRockNow = Any("FallingRock").transform.position;
        Assert.True(lRockNow.y < lRock.y - 5f && lRockNow.x > lRock.x, "rock at " + lRockNow);
        Assert.Equal(PlayerPos, Any("PlayerLight").transform.position);

        Transform lCamera = Camera.main.transform;
        Assert.True(lCamera.position.x < -5f);
        // The back layer follows the camera at half its x and its full y, compared to three
        // decimals.
        Assert.Equal(lCamera.position.x * 0.5f, Any("ParallaxBack").transform.position.x, 3);
        Assert.Equal(lCamera.position.y, Any("ParallaxBack").transform.position.y, 3);
    }

    #endregion

    #region Prisoner, NPC, god mode, teleporter

    [Fact]
    public void Job20_StrikingTheMovingPrisonerSwingsItsRope_AndTheStruckLimbComesOff()
    {
        Load("LevelOne");
        // At x 87.5 the player is below the moving prisoner; rope point 5 is sampled after two
        // frames.
        PutPlayer(87.5f);
        LineRenderer lRope = Any("MovingPrisoner").GetComponent<LineRenderer>();
        Do("frames 2");
        Vector3 lRopeMiddle = lRope.GetPosition(5);
        GameObject lLeg = Any("MovingPrisonerLeftLeg");
        Assert.Contains(lLeg.GetComponents<Joint2D>(), pJoint => pJoint.enabled);

        // Struck from below, on its left: the left leg comes off and the rope swings.
        Do("press E");
        Assert.DoesNotContain(lLeg.GetComponents<Joint2D>(), pJoint => pJoint.enabled);
        Do("frames 5");
        Assert.NotEqual(lRopeMiddle, lRope.GetPosition(5));
    }

    [Fact]
    public void Job21_NpcLocksInput_TypesItsLines_AdvancesOnSpace_ShowsTheIllustration_ThenGivesInputBack()
    {
        Load("LevelOne");
        // Thirty frames near the NPC at x 113 lock input and open the dialogue.
        PutPlayer(113f);
        Do("frames 30");
        Assert.False(GameManager.Instance.isInputAllowed);
        Assert.True(Shown("PNJText"));
        TMP_Text lLine1 = Any("DialogueLine1").GetComponent<TMP_Text>();
        Assert.True(Shown("DialogueLine1"));
        // The first line is typed out: it starts with "You" but is not yet complete, and is
        // complete 110 frames later.
        Assert.StartsWith("You", lLine1.text);
        Assert.NotEqual("You made it this far? Few prisoners do.", lLine1.text);
        Do("frames 110");
        Assert.Equal("You made it this far? Few prisoners do.", lLine1.text);

        // Space moves on to the second line; after it, input returns and the illustration shows.
        Do("press Space", "frames 5");
        Assert.False(Shown("DialogueLine1"));
        Assert.True(Shown("DialogueLine2"));
        Do("frames 150", "press Space", "frames 20");
        Assert.True(GameManager.Instance.isInputAllowed);
        Assert.True(Shown("SacrificeIllu"));
        Do("frames 30");
        // The illustration is fully faded in after thirty frames, and the dialogue is gone after
        // 200 more.
        Assert.Equal(1f, Any("SacrificeIllu").GetComponent<CanvasGroup>().alpha);
        Do("frames 200");
        Assert.False(Shown("PNJText"));
    }

    [Fact]
    public void Job22_GodModeRunsThroughTheKillZone()
    {
        Load("LevelOne");
        // With god mode on, 200 frames of running right pass x 24 with no death and time still
        // running.
        Do("click GodButton", "touch 400 200", "frames 200");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(PlayerPos.x > 24f);
        Assert.False(GameManager.Instance.isDead);
    }

    [Fact]
    public void Job23_TeleporterSendsThePlayerToItsDestination_Once()
    {
        Load("LevelOne");
        PutPlayer(121f);
        // Twenty-five frames right from x 121 end at the destination between x 132 and 134.
        Do("touch 400 200", "frames 25", "untouch");
        Assert.True(PlayerPos.x >= 132f && PlayerPos.x < 134f, "at " + PlayerPos.x);
        // Walking back left through it for eighty frames ends below x 123, so it does not send the
        // player a second time.
        Do("touch 0 200", "frames 80", "untouch");
        Assert.True(PlayerPos.x < 123f, "walked back through it to " + PlayerPos.x);
    }

    #endregion

    #region Fade tool

    [Fact]
    public void Job25_FadeToolFadesLoopsReversesHidesAndDestroys()
    {
        Load("LevelOne");
        SpriteRenderer lLoop = Any("FadeLoopSprite").GetComponent<SpriteRenderer>();
        UnityEngine.UI.Image lLoopImage = Any("FadeLoopImage").GetComponent<UnityEngine.UI.Image>();
        SpriteRenderer lHide = Any("FadeHideSprite").GetComponent<SpriteRenderer>();
        SpriteRenderer lDestroy = Any("FadeDestroySprite").GetComponent<SpriteRenderer>();
        // After 24 frames the loop and destroy sprites are at half alpha and the hide sprite is
        // still opaque; the loop image always matches the loop sprite.
        Do("frames 24");
        Assert.Equal(0.5f, lLoop.color.a, 2);
        Assert.Equal(lLoop.color.a, lLoopImage.color.a);
        Assert.Equal(0.5f, lDestroy.color.a, 2);
        Assert.Equal(1f, lHide.color.a);

        // The loop has turned back to near 1, and the destroyed sprites are gone.
        Do("frames 28");
        Assert.True(lLoop.color.a > 0.95f);
        // The faded objects go; the tool's own object, their parent, stays.
        Assert.DoesNotContain(Engine.SceneObjects, pObject => pObject.name.StartsWith("FadeDestroy") && pObject.name != "FadeDestroy");
        Assert.True(Shown("FadeDestroy"));
        // The loop is at half again; the hide sprite and image are hidden while their parent stays
        // shown.
        Do("frames 24");
        Assert.Equal(0.5f, lLoop.color.a, 2);
        Assert.False(Shown("FadeHideSprite"));
        Assert.False(Shown("FadeHideImage"));
        Assert.True(Shown("FadeHide"));
        // The loop nears 0, then rises to 0.26 sixteen frames later.
        Do("frames 24");
        Assert.True(lLoop.color.a < 0.05f);
        Do("frames 16");
        Assert.Equal(0.26f, lLoop.color.a, 2);
    }

    #endregion
}
