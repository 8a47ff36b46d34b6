/*
 * Drives LevelOne and LevelTwo through GameTest's Load, Do and Engine.Step, placing the player
 * with PutPlayer and then reading the scene's state. Several cases need steps in a set order.
 * Checkpoints are touched first and a death comes after. The boss is hit, then the player dies,
 * then the boss is hit again. DieAt and Strike call the same entry points a kill zone or a
 * player's hit would. BossMusic reads the boss parameter from the FMOD runtime's stored values, so
 * a phase can be told apart from a value that was never set.
 */
using Managers;
using UnityEngine;
using Xunit;

/// <summary>
/// LevelOne's and LevelTwo's rules beyond each job's main path: respawn modes, the kill animation's
/// lock, the joystick's dead zone and clamp, each user's saved records across loads, the circular and path
/// platform modes, the boss's phases by hits taken, and the NPC dialogue's advance. The player is put
/// where a run would bring it.
/// </summary>
public class RulesLevel : GameTest
{
    #region Helpers

    /// <summary>
    /// The distance check lets moving platforms be read on any frame without needing exact
    /// positions. 0.15 units is the default slack.
    /// </summary>
    private static void AssertNear(Vector3 pExpected, Vector3 pActual, float pTolerance = 0.15f)
    {
        Assert.True(Vector3.Distance(pExpected, pActual) <= pTolerance, $"expected {pExpected}, got {pActual}");
    }

    #endregion

    #region Respawn

    [Fact]
    public void LevelTwoDeathBeforeTheBossDoorRespawnsAtTheSpawnCheckpointInNormalGravity()
    {
        Load("LevelTwo");
        // The test expects that, after E and 230 frames, the lose screen stays hidden, gravity is
        // normal and the player stands at (0, 1.5, 0).
        Do("press E", "frames 230");
        Assert.False(Any("LooseScreen").activeSelf);
        Assert.Equal(PlayerGravityMode.GravityState.Normal, Player.Instance.PlayerGravityModeRef.CurrentGravity);
        Assert.Equal(new Vector3(0f, 1.5f, 0f), Player.Instance.transform.position);
    }

    [Fact]
    public void LevelOneRespawnsAtTheLastVisitedCheckpointNotTheClosest()
    {
        Load("LevelOne");
        // Each PutPlayer sits 1.4 units before a checkpoint, 10.6 for the one at 12 and 106.6 for
        // the one at 108. A step or two lets the touch register.
        PutPlayer(10.6f);
        Engine.Step(2);
        PutPlayer(106.6f);
        Engine.Step(2);
        // A fall at 19.2 is 7.2 from the checkpoint at 12 but 88.8 from the one at 108. Respawning
        // at 108 proves LevelOne uses the last one visited.
        PutPlayer(19.2f);
        Engine.Step(70);

        Assert.Equal(new Vector3(108f, 1.5f, 0f), Player.Instance.transform.position);
        Assert.False(Any("LooseScreen").activeSelf);
    }

    [Fact]
    public void LevelTwoRespawnsAtTheClosestVisitedCheckpointAndTiesKeepTheEarlierOne()
    {
        Load("LevelTwo");
        PutPlayer(12.6f);
        Engine.Step(1);
        PutPlayer(88.6f);
        Engine.Step(1);

        // Checkpoints at 14 and 90 are visited. From 30 the distances are 16 and 60, giving 14.
        // From 70 they are 56 and 20, giving 90.
        Assert.Equal(new Vector3(14f, 1.5f, 0f), DieAt(30f));
        Assert.Equal(new Vector3(90f, 1.5f, 0f), DieAt(70f));
        // From 52 both are 38 away, and the tie must keep 14, the one earlier in the list.
        Assert.Equal(new Vector3(14f, 1.5f, 0f), DieAt(52f));
    }

    /// <summary>
    /// Kills the player there, as a kill zone does, and gives where it respawns.
    /// </summary>
    private static Vector3 DieAt(float pX)
    {
        PutPlayer(pX);
        // The death is called directly, and 62 frames are enough for the respawn to finish before
        // the position is read.
        Player.Instance.OnPlayerDead();
        Engine.Step(62);
        return Player.Instance.transform.position;
    }

    #endregion

    #region Kill animation

    [Fact]
    public void KillAndPrisonerAnimationsHoldAFifthOfASecondAgainstFallIdleAndRun()
    {
        Load("LevelOne");
        // The prisoner clip holds a fifth of a second as the kill clip does, then gives way to idle.
        PlayerAnimator.ChangeAnimationState("PlayerPrisonerAnimation");
        PlayerAnimator.ChangeAnimationState("PlayerIdleAnimation");
        Assert.Equal("PlayerPrisonerAnimation", PlayerAnimator.currentState);
        Do("frames 15");
        Assert.Equal("PlayerIdleAnimation", PlayerAnimator.currentState);

        // Five frames after E, the kill clip must block both the idle and the run requests, and
        // the scale's y is still positive.
        Do("press E", "frames 5");
        PlayerAnimator.ChangeAnimationState("PlayerIdleAnimation");
        PlayerAnimator.ChangeAnimationState("PlayerRunAnimation");
        Assert.Equal("PlayerKillAnimation", PlayerAnimator.currentState);
        Assert.True(Player.Instance.transform.localScale.y > 0f);

        // After 40 more frames the kill clip has let go and the scale's y has turned negative.
        Do("frames 40");
        Assert.NotEqual("PlayerKillAnimation", PlayerAnimator.currentState);
        Assert.True(Player.Instance.transform.localScale.y < 0f);

        Load("LevelOne");
        Do("press E");
        // The jumping clip is not among those the kill clip holds back, so it plays at once.
        PlayerAnimator.ChangeAnimationState("PlayerJumpingAnimation");
        Assert.Equal("PlayerJumpingAnimation", PlayerAnimator.currentState);
        Assert.True(Player.Instance.transform.localScale.y < 0f);
    }

    #endregion

    #region Joystick

    [Fact]
    public void JoystickIgnoresSmallMovesAndKeepsTheKnobInItsSquare()
    {
        Load("LevelOne");
        Transform lKnob = Find("JoystickKnob").transform;
        AndroidButtonsHandler lHandler = AndroidButtonsHandler.currentAndroidHandler;

        // The knob's centre is (200, 200). A touch 40 to the right moves the knob but stays in the
        // dead zone, so the input is 0 and the player does not move.
        Do("touch 240 200", "frames 20");
        Assert.Equal(240f, lKnob.position.x);
        Assert.Equal(0f, lHandler.joystickInput);
        Assert.Equal(0f, Player.Instance.transform.position.x);

        // Offsets of 40 give 0, while 50 to the right gives 1 and 50 to the left gives -1. The
        // dead zone therefore ends between 40 and 50.
        Do("touch 160 200", "frames 2");
        Assert.Equal(0f, lHandler.joystickInput);
        Do("touch 250 200", "frames 2");
        Assert.Equal(1f, lHandler.joystickInput);
        Do("touch 150 200", "frames 2");
        Assert.Equal(-1f, lHandler.joystickInput);

        // The offset (350, -350) is clamped to ±175 on each axis, which gives (375, 25).
        Do("touch 550 -150", "frames 2");
        Assert.Equal(new Vector3(375f, 25f, 0f), lKnob.position);
        Do("touch 700 200", "frames 2");
        Assert.Equal(new Vector3(375f, 25f, 0f), lKnob.position);

        // Releasing sends the knob back to its centre and sets the input to 0.
        Do("untouch", "frames 2");
        Assert.Equal(new Vector3(200f, 200f, 0f), lKnob.position);
        Assert.Equal(0f, lHandler.joystickInput);
    }

    #endregion

    #region Records

    /// <summary>
    /// One session: ann takes the coin and two checkpoints, resumes, then bob plays after her.
    /// </summary>
    [Fact]
    public void SavedRunsKeepEachUsersPickupsCoinsCheckpointsAndScore()
    {
        Load("TitleCard");
        Do("type UsernameField ann", "click Login", "click Play", "click Level1", "frames 1");
        // 14.6 reaches the Coin and 10.6 the checkpoint at 12. The score is taken there so that
        // bob's identical run can be compared with it.
        PutPlayer(14.6f);
        Engine.Step(1);
        PutPlayer(10.6f);
        Engine.Step(1);
        int lScore = LevelOneRecord("ann").score;
        PutPlayer(106.6f);
        Engine.Step(1);
        Do("click PauseButton", "click Home", "frames 1", "click Play", "click Level1", "frames 1");

        // After going back home and reloading, ann's taken Coin stays hidden and she starts at the
        // later checkpoint, 108.
        Assert.True(Any("SuperCoin").activeSelf);
        Assert.False(Any("Coin").activeSelf);
        Assert.Equal(new Vector3(108f, 1.5f, 0f), Player.Instance.transform.position);
        Assert.True(Any("Checkpoint1").GetComponent<Checkpoint>().VisitedCheckpoint);
        Assert.Equal(1, LevelOneRecord("ann").coins);
        // A death before touching any checkpoint this run goes back to the saved one.
        PutPlayer(19.2f);
        Engine.Step(70);
        Assert.Equal(new Vector3(108f, 1.5f, 0f), Player.Instance.transform.position);

        // bob sees both coins again and, on the same path, gets the same score, so the score
        // depends on the run alone.
        Do("click PauseButton", "click Home", "frames 1", "click Disconnect", "type UsernameField bob", "click Login", "click Play", "click Level1", "frames 1");
        Assert.True(Any("SuperCoin").activeSelf);
        Assert.True(Any("Coin").activeSelf);
        PutPlayer(14.6f);
        Engine.Step(1);
        PutPlayer(10.6f);
        Engine.Step(1);
        Assert.Equal(1, LevelOneRecord("bob").coins);
        Assert.Equal(lScore, LevelOneRecord("bob").score);
    }

    #endregion

    #region Platforms

    [Fact]
    public void CircularPlatformTurnsAboutItsCentreAndPathPlatformGoesThroughItsPoints()
    {
        Load("LevelOne");
        // After 49 steps the circular platform should be near (62, 7.5), and after 99 near (60,
        // 5.5), turning about its centre.
        Engine.Step(49);
        AssertNear(new Vector3(62f, 7.5f, 0f), Find("CircularPlatform").transform.position);
        AssertNear(new Vector3(72f, 5.5f, 0f), Find("PathPlatform").transform.position);

        Engine.Step(50);
        AssertNear(new Vector3(60f, 5.5f, 0f), Find("CircularPlatform").transform.position);
        // The path platform moves from (72, 5.5) through (74, 6.5) to (76, 5.5). The last check
        // allows 0.3 units for drift over the longer run.
        AssertNear(new Vector3(74f, 6.5f, 0f), Find("PathPlatform").transform.position);
        Engine.Step(150);
        AssertNear(new Vector3(76f, 5.5f, 0f), Find("PathPlatform").transform.position, 0.3f);
    }

    #endregion

    #region Boss

    [Fact]
    public void BossPhaseFollowsHitsTakenOneHitPerPhaseAndResetsOnDeathUntilItDies()
    {
        Load("LevelTwo");
        // Reaching 36.6 starts the fight within two steps.
        PutPlayer(36.6f);
        Engine.Step(2);
        BossManager lBoss = BossManager.Instance;
        Assert.True(lBoss._FightStarted);

        // Two strikes on the same first prisoner leave the music parameter unset and the boss
        // alive.
        Strike();
        Strike();
        Engine.Step(1);
        Assert.Equal(-1f, BossMusic());
        Assert.False(lBoss.IsBossDead);

        // After the death and respawn the parameter reads 0, and a further strike keeps it at 0.
        Player.Instance.OnPlayerDead();
        Engine.Step(62);
        Assert.Equal(0f, BossMusic());
        Strike();
        Engine.Step(1);
        Assert.Equal(0f, BossMusic());

        // Each direct TakeDamage moves the parameter one phase, 1 then 2, and the second hit kills
        // the boss. Sixty frames later the door has dropped below 1.5.
        lBoss.TakeDamage();
        Assert.Equal(1f, BossMusic());
        Assert.False(lBoss.IsBossDead);
        lBoss.TakeDamage();
        Assert.Equal(2f, BossMusic());
        Assert.True(lBoss.IsBossDead);
        Engine.Step(60);
        Assert.True(Find("BossDoor").transform.position.y < 1.5f);

        // A death after the boss has died neither revives it nor brings the BossCoin back.
        Player.Instance.OnPlayerDead();
        Engine.Step(62);
        Assert.True(lBoss.IsBossDead);
        Assert.False(Any("BossCoin").activeSelf);
    }

    /// <summary>
    /// The player's strike on the first boss-room prisoner still hanging.
    /// </summary>
    private static void Strike()
    {
        // The player's own position is passed as the point of the hit.
        BossManager.Instance._BossRagdollList[0].GetComponent<HangedRagdoll>().ProcessCollision(Player.Instance.transform.position);
    }

    /// <summary>
    /// The boss music's phase parameter, -1 while never set.
    /// </summary>
    private static float BossMusic()
    {
        // A missing key gives -1, so "never set" is not read as phase 0.
        return FMODUnity.RuntimeManager.ParameterValues.TryGetValue(SoundManager.Instance.ParamaterBoss, out float lValue) ? lValue : -1f;
    }

    #endregion

    #region Dialogue

    [Fact]
    public void DialogueAdvancesOnEachInputAndGivesInputBackAfterTheLastLine()
    {
        Load("LevelOne");
        // Standing at 113 for three steps starts the dialogue, which takes input from the player.
        PutPlayer(113f);
        Engine.Step(3);
        Assert.False(GameManager.Instance.isInputAllowed);

        Do("press Return");
        Assert.True(Any("DialogueLine1").activeSelf);
        Assert.NotEqual("You made it this far? Few prisoners do.", Any("DialogueLine1").GetComponent<TMPro.TMP_Text>().text);

        Do("press Mouse0");
        Assert.False(Any("DialogueLine1").activeSelf);
        Assert.True(Any("DialogueLine2").activeSelf);

        // Space on the last line does not give input back at once; it returns within 20 frames,
        // with the box hidden.
        Do("press Space");
        Assert.False(GameManager.Instance.isInputAllowed);
        Engine.Step(20);
        Assert.True(GameManager.Instance.isInputAllowed);
        Assert.False(Any("DialogueBox").activeSelf);
    }

    #endregion
}
