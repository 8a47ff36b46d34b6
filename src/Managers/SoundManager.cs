/*
 * Wraps FMOD Studio for the game. Public EventReference fields name each sound by group. Start
 * builds both level music instances and starts the one for the active scene, and OnDestroy stops
 * and frees both. The PlayOneShot overloads each create a throwaway instance, set its volume and,
 * if given, its position, then start it. As a scene Singleton, Instance is null in a scene without
 * a SoundManager, so these fields and methods are only reachable in scenes that place one.
 */
using BelveNo.Utils;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the FMOD event of every game sound, plays one-shots, and starts the music of the level
/// it is loaded in.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    #region Player

    /// <summary>
    /// Header only groups the fields in the inspector. Each Path initialiser is a default, and a
    /// value saved on the scene object replaces it.
    /// </summary>
    [Header("Player")]
    public EventReference playerDeath = new EventReference { Path = "event:/SFX/Player/Death" };
    public EventReference footstepsPlayer = new EventReference { Path = "event:/SFX/Player/Footsteps" };
    public EventReference jump = new EventReference { Path = "event:/SFX/Player/Jump" };
    public EventReference doubleJump = new EventReference { Path = "event:/SFX/Player/DoubleJump" };
    public EventReference playerSacrifice = new EventReference { Path = "event:/SFX/Player/Sacrifice" };
    public EventReference prisonerSacrifice = new EventReference { Path = "event:/SFX/Prisoner/Sacrifice" };

    #endregion

    #region Level

    [Header("Level")]
    public EventReference collectibleGrab = new EventReference { Path = "event:/SFX/Level/CollectibleGrab" };
    public EventReference breakablePlatform = new EventReference { Path = "event:/SFX/Level/BreakablePlatform" };
    public EventReference checkpointActivate = new EventReference { Path = "event:/SFX/Level/CheckpointActivate" };
    public EventReference PNJVoice = new EventReference { Path = "event:/SFX/PNJ/Voice" };
    public EventReference KeyboardSound = new EventReference { Path = "event:/SFX/PNJ/Keyboard" };
    public EventReference SacrificeIlluSFX = new EventReference { Path = "event:/SFX/PNJ/SacrificeIllustration" };

    #endregion

    #region Boss

    /// <summary>
    /// No instance of BossMusique is created or started in this class. Start plays only the two
    /// level tracks, so the boss music needs its own instance built from this field.
    /// </summary>
    [Header("Boss")]
    public EventReference BossMusique = new EventReference { Path = "event:/Music/Boss" };
    public EventReference VoiceBossHurt = new EventReference { Path = "event:/SFX/Boss/VoiceHurt" };
    public EventReference VoiceBossPlatformAttack = new EventReference { Path = "event:/SFX/Boss/VoicePlatformAttack" };
    public EventReference AttackPlatform = new EventReference { Path = "event:/SFX/Boss/AttackPlatform" };
    public EventReference AttackPlatform2 = new EventReference { Path = "event:/SFX/Boss/AttackPlatform2" };
    public EventReference AttackSpike = new EventReference { Path = "event:/SFX/Boss/AttackSpike" };
    public EventReference VoiceBossSpikeAttack = new EventReference { Path = "event:/SFX/Boss/VoiceSpikeAttack" };
    public EventReference AttackGravity = new EventReference { Path = "event:/SFX/Boss/AttackGravity" };
    public EventReference VoiceBossGravityAttack = new EventReference { Path = "event:/SFX/Boss/VoiceGravityAttack" };
    public EventReference VoiceBossDeath = new EventReference { Path = "event:/SFX/Boss/VoiceDeath" };

    #endregion

    #region Music

    [Header("Music")]
    public EventReference musicLevelOne = new EventReference { Path = "event:/Music/LevelOne" };
    public EventReference musicLevelTwo = new EventReference { Path = "event:/Music/LevelTwo" };

    /// <summary>
    /// Global FMOD parameter names, set through RuntimeManager.StudioSystem.setParameterByName.
    /// </summary>
    public string ParamaterBoss = "BossPhase";
    public string ParamaterRefLevelTwoMusic = "LevelTwoMusic";

    /// <summary>
    /// NonSerialized keeps these handles out of the inspector and scene data. They hold a live FMOD
    /// instance only after Start has run, so calls made on them earlier reach no event.
    /// </summary>
    [System.NonSerialized] public EventInstance MusicLevelOneInstance;
    [System.NonSerialized] public EventInstance MusicLevelTwoInstance;

    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// Both music instances exist in every level, so either can be stopped; only the active
    /// level's one plays.
    /// </summary>
    private void Start()
    {
        MusicLevelOneInstance = RuntimeManager.CreateInstance(musicLevelOne);
        MusicLevelTwoInstance = RuntimeManager.CreateInstance(musicLevelTwo);

        // The active scene's name picks the track. A scene matching neither constant, such as a
        // menu, starts no music even though both instances were just created.
        string lScene = SceneManager.GetActiveScene().name;

        if (lScene == Global.SCENE_LEVEL_ONE)
        {
            MusicLevelOneInstance.start();
        }
        else if (lScene == Global.SCENE_LEVEL_TWO)
        {
            MusicLevelTwoInstance.start();
        }
    }

    /// <summary>
    /// FMOD instances outlive the scene: the level's music ends with its SoundManager.
    /// </summary>
    protected override void OnDestroy()
    {
        // base.OnDestroy runs first so the static Instance is cleared only when it is this object.
        base.OnDestroy();
        // ALLOWFADEOUT lets each track end through its fade set in FMOD instead of cutting off.
        // The release after it frees the instance once it has stopped, so neither keeps playing
        // into the next scene.
        MusicLevelOneInstance.stop(STOP_MODE.ALLOWFADEOUT);
        MusicLevelOneInstance.release();
        MusicLevelTwoInstance.stop(STOP_MODE.ALLOWFADEOUT);
        MusicLevelTwoInstance.release();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Fire and forget: the instance is released at once and FMOD frees it when it ends.
    /// </summary>
    public void PlayOneShot(EventReference pEvent, float pVolume = 1)
    {
        EventInstance lInstance = RuntimeManager.CreateInstance(pEvent);
        // setVolume scales the event's authored level, so the default 1 plays it unchanged and 0.5
        // at half.
        lInstance.setVolume(pVolume);
        lInstance.start();
        lInstance.release();
    }

    /// <summary>
    /// Same as PlayOneShot, placed at pPosition for 3D attenuation.
    /// </summary>
    public void PlayOneShot(EventReference pEvent, Vector3 pPosition, float pVolume = 1)
    {
        EventInstance lInstance = RuntimeManager.CreateInstance(pEvent);
        lInstance.setVolume(pVolume);
        // Position is set before start so the sound is placed and attenuated from its first frame
        // instead of starting at the origin.
        lInstance.set3DAttributes(RuntimeUtils.To3DAttributes(pPosition));
        lInstance.start();
        lInstance.release();
    }

    #endregion
}
