/*
 * Holds the game's shared names as constants: input axes, animation states, object tags, scenes
 * and setting labels, plus one static value that can change. Because they are plain strings, the
 * compiler can't check them, so a mistyped value shows up only at runtime. LevelManager compares a
 * loaded scene against SCENE_LEVEL_ONE to choose level index 0.
 */
using UnityEngine;

public enum Languages
{
    English,
    Français
}

public enum RespawnMode
{
    ClosestCheckpoint,
    LastCheckpoint
}

public static class Global
{
    #region Strings

    /// <summary>
    /// These match Unity's default input axis names.
    /// </summary>
    public const string HORIZONTAL = "Horizontal";
    public const string VERTICAL = "Vertical";
    public const string MOUSE_X = "Mouse X";
    public const string MOUSE_Y = "Mouse Y";

    #region Animations

    /// <summary>
    /// Each name has to match its animation state name exactly.
    /// </summary>
    public const string PLAYER_IDLE = "PlayerIdleAnimation";
    public const string PLAYER_RUN = "PlayerRunAnimation";
    public const string PLAYER_JUMPING = "PlayerJumpingAnimation";
    public const string PLAYER_APEX = "PlayerApexAnimation";
    public const string PLAYER_FALLING = "PlayerFallingAnimation";
    public const string PLAYER_KILL = "PlayerKillAnimation";
    public const string PLAYER_DEATH = "PlayerDeathAnimation";
    public const string PLAYER_DEATH_JUMP = "PlayerDeathJumpAnimation";
    public const string PLAYER_PRISONER = "PlayerPrisonerAnimation";
    public const string PLAYER_DOUBLE_JUMP = "PlayerDoubleJumpAnimation";
    public const string PLAYER_PUSH = "PlayerPushAnimation";
    public const string PLAYER_WALL_SLIDE = "PlayerWallSlideAnimation";
    public const string PLAYER_HURT = "PlayerHurtAnimation";
    public const string BOSS_DEATH = "Boss_Death_Animation";


    #endregion

    #region Tags

    public const string TAG_CEIL = "Ceil";
    public const string TAG_MOVING_PLATFORM = "MovingPlatform";
    public const string TAG_BREAKABLE_PLATFORM = "BreakablePlatform";


    #endregion

    #region Scenes

    /// <summary>
    /// LevelManager.LoadLevel maps SCENE_LEVEL_ONE to index 0 and any other scene name to index 1.
    /// </summary>
    public const string SCENE_LEVEL_ONE = "LevelOne";
    public const string SCENE_LEVEL_TWO = "LevelTwo";
    public const string SCENE_TITLECARD = "TitleCard";

    #endregion

    #endregion

    #region PlayFab

    /// <summary>
    /// The only member that isn't constant; it is static, so it holds one value for the whole run
    /// and starts at 0.
    /// </summary>
    public static int isLogged;

    #endregion

    #region Settings

    /// <summary>
    /// Several of these labels contain spaces.
    /// </summary>
    public const string PLAYER_MOVE = "Move";
    public const string PLAYER_JUMP = "Jump";
    public const string PLAYER_WALL = "Wall";
    public const string PLAYER_EOU = "Ease of Use";
    public const string SACRIFICE_VFX = "Sacrifice VFX";
    public const string SLOWMO_SETTINGS = "SlowMo Settings";

    #endregion
}
