using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds the game's scenes in code, as Unity would load them from the scene files: the project's
/// layer table and one builder per scene. Names are unique so host commands can name objects.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Names the project's layers and registers the TitleCard, LevelOne and LevelTwo builders.
    /// </summary>
    public static void Register()
    {
        string[] lLayers = { "Ground", "Platform", "Killzone", "Checkpoint", "Collectible", "Prisoner", "Teleporter", "Player" };

        for (int i = 0; i < lLayers.Length; i++)
        {
            Engine.SetLayerName(6 + i, lLayers[i]);
        }

        Engine.RegisterScene(Global.SCENE_TITLECARD, BuildTitleCard);
        Engine.RegisterScene(Global.SCENE_LEVEL_ONE, BuildLevelOne);
        Engine.RegisterScene(Global.SCENE_LEVEL_TWO, BuildLevelTwo);
    }

    #region Helpers

    /// <summary>
    /// Sets a field (any access, declared on the type or a base type), as Unity's scene loading
    /// fills [SerializeField] fields. Returns the target for chaining.
    /// </summary>
    public static T Set<T>(T pTarget, string pField, object pValue)
    {
        for (System.Type lType = pTarget.GetType(); lType != null; lType = lType.BaseType)
        {
            FieldInfo lField = lType.GetField(pField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

            if (lField != null)
            {
                lField.SetValue(pTarget, pValue);
                return pTarget;
            }
        }

        throw new System.MissingFieldException(pTarget.GetType().Name, pField);
    }

    /// <summary>
    /// A new scene object, optionally under a parent (local position zero).
    /// </summary>
    public static GameObject Make(string pName, Transform pParent = null)
    {
        GameObject lObject = new GameObject(pName);

        if (pParent != null)
        {
            lObject.transform.SetParent(pParent);
            lObject.transform.localPosition = Vector3.zero;
        }

        return lObject;
    }

    /// <summary>
    /// A new object holding a Text (legacy UI) with the given content.
    /// </summary>
    public static Text MakeText(string pName, Transform pParent, string pText)
    {
        Text lText = Make(pName, pParent).AddComponent<Text>();
        lText.text = pText;
        return lText;
    }

    /// <summary>
    /// A new Button whose object also holds its label Text (the name when no label is given).
    /// </summary>
    public static Button MakeButton(string pName, Transform pParent, string pLabel = null)
    {
        Button lButton = MakeText(pName, pParent, pLabel ?? pName).gameObject.AddComponent<Button>();
        return lButton;
    }

    /// <summary>
    /// Adds a TextLocalizer to the Text's object with its English and French entries.
    /// </summary>
    public static TextLocalizer Localize(Text pText, string pEnglish, string pFrench)
    {
        return Set(pText.gameObject.AddComponent<TextLocalizer>(), "_AllTexts", new List<string>() { pEnglish, pFrench });
    }

    #endregion

    #region TitleCard

    /// <summary>
    /// Log-in, main menu, level select, leaderboard, settings and credits views. The ViewManager comes
    /// first so its Start hides the views before their own Starts run.
    /// </summary>
    private static void BuildTitleCard()
    {
        ViewManager lViewManager = Make("ViewManager").AddComponent<ViewManager>();
        Transform lCanvas = Make("Canvas").transform;

        LogInMenu lLogIn = Make("LogInMenu", lCanvas).AddComponent<LogInMenu>();
        MainMenuView lMainMenu = Make("MainMenuView", lCanvas).AddComponent<MainMenuView>();
        LevelSelectView lLevelSelect = Make("LevelSelectView", lCanvas).AddComponent<LevelSelectView>();
        LeaderboardView lLeaderboard = Make("LeaderboardView", lCanvas).AddComponent<LeaderboardView>();
        SettingsMenuView lSettings = Make("SettingsMenuView", lCanvas).AddComponent<SettingsMenuView>();
        CreditsMenuView lCredits = Make("CreditsMenuView", lCanvas).AddComponent<CreditsMenuView>();

        lViewManager.startingView = lLogIn;
        Set(lViewManager, "_Views", new View[] { lLogIn, lMainMenu, lLevelSelect, lLeaderboard, lSettings, lCredits });

        Set(lLogIn, "_UsernameInputField", Make("UsernameField", lLogIn.transform).AddComponent<TMP_InputField>());
        Set(lLogIn, "_LogInButton", MakeButton("Login", lLogIn.transform));
        Set(lLogIn, "_MainMenuView", lMainMenu);

        Button lPlay = MakeButton("Play", lMainMenu.transform);
        Localize(lPlay.GetComponent<Text>(), "Play", "Jouer");
        Set(lMainMenu, "_PlayButton", lPlay);
        Set(lMainMenu, "_LeaderboardButton", MakeButton("Leaderboard", lMainMenu.transform));
        Set(lMainMenu, "_SettingsButton", MakeButton("Settings", lMainMenu.transform));
        Set(lMainMenu, "_CreditsButton", MakeButton("Credits", lMainMenu.transform));
        Set(lMainMenu, "_DisconnectButton", MakeButton("Disconnect", lMainMenu.transform));

        Set(lLevelSelect, "_Level1Button", MakeButton("Level1", lLevelSelect.transform, "Level 1"));
        Set(lLevelSelect, "_Level2Button", MakeButton("Level2", lLevelSelect.transform, "Level 2"));
        Set(lLevelSelect, "_ReturnButton", MakeButton("LevelSelectBack", lLevelSelect.transform, "Back"));

        Set(lLeaderboard, "_ReturnButton", MakeButton("LeaderboardBack", lLeaderboard.transform, "Back"));
        Transform lRows = Make("LeaderboardContainer", lLeaderboard.transform).transform;

        for (int i = 1; i <= 5; i++)
        {
            MakeText("LeaderboardRow" + i, lRows, "");
        }

        lRows.gameObject.AddComponent<LeaderboardContainer>();

        Localize(MakeText("SettingsTitle", lSettings.transform, ""), "Settings", "Paramètres");
        Button lLanguage = MakeButton("Language", lSettings.transform);
        Localize(lLanguage.GetComponent<Text>(), "Language: English", "Langue : Français");
        lLanguage.onClick.AddListener(lLanguage.gameObject.AddComponent<LanguageButton>().OnLanguageButtonPressed);
        Button lSettingsBack = MakeButton("SettingsBack", lSettings.transform);
        Localize(lSettingsBack.GetComponent<Text>(), "Back", "Retour");
        Set(lSettings, "_BackButton", lSettingsBack);

        Localize(MakeText("CreditsText", lCredits.transform, ""), "Made by the team", "Fait par l'équipe");
        Set(lCredits, "_BackButton", MakeButton("CreditsBack", lCredits.transform, "Back"));
    }

    #endregion

    #region Levels

    /// <summary>
    /// What BuildLevel made that a level's own builder (and the boss room) joins: the managers, the
    /// player, the checkpoint and collectible parents, and the shared prefabs.
    /// </summary>
    public sealed class LevelRig
    {
        public Managers.GameManager gameManager;
        public Player player;
        public Transform canvas;
        public CheckpointHandler checkpointHandler;
        public CollectibleContainer collectibleContainer;
        public ParticleSystem coinParticle;
        public ParticleSystem bossCoinParticle;
        public ParticleSystem hitParticle;
        public HingeJoint2D ropeSegment;
    }

    /// <summary>
    /// Level one: the shared rig, then a run to the right (x along the ground, whose top is y = 0):
    /// super coin 6, checkpoint 12, coin 16, kill zone 22, spikes 28, waiting platform 38 (to 50),
    /// breaking platform 58, circular and path platforms above 62-78, ceiling 84-104 with the moving
    /// prisoner 88 and the hanged prisoner 98, checkpoint 108, NPC 116, teleporter 124 (to 132),
    /// props 136-150, win checkpoint 160, right wall 166.
    /// </summary>
    private static void BuildLevelOne()
    {
        LevelRig lRig = BuildLevel(true);
        Transform lLevel = Make("Level").transform;

        MakeCoin(lRig, "SuperCoin", new Vector3(6f, 1.5f, 0f), Collectible.CollectibleType.SuperCoin);
        MakeCheckpoint(lRig, "Checkpoint1", new Vector3(12f, 1.5f, 0f));
        MakeCoin(lRig, "Coin", new Vector3(16f, 1.5f, 0f), Collectible.CollectibleType.Coin);
        MakeBox("KillZone", lLevel, new Vector3(22f, 0.5f, 0f), new Vector2(3f, 1f), "Killzone");
        MakeToggleSpikes("Spikes", lLevel, new Vector3(28f, -0.3f, 0f), false);

        MakeMovablePlatform("MovingPlatform", lLevel, new Vector3(38f, 0.75f, 0f), "Linear", true, 3f, new Vector3(50f, 0.75f, 0f), null);
        MakeDestructiblePlatform("BreakablePlatform", lLevel, new Vector3(58f, 0.75f, 0f));
        MakeMovablePlatform("CircularPlatform", lLevel, new Vector3(64f, 5.5f, 0f), "Circular", false, 4f, new Vector3(62f, 5.5f, 0f), null);
        MakeMovablePlatform("PathPlatform", lLevel, new Vector3(70f, 4.5f, 0f), "FollowPath", false, 4f, null,
            new Vector3[] { new Vector3(70f, 4.5f, 0f), new Vector3(74f, 6.5f, 0f), new Vector3(78f, 4.5f, 0f) });

        MakeBox("Ceiling", lLevel, new Vector3(94f, 7.5f, 0f), new Vector2(20f, 1f), "Ground", Global.TAG_CEIL);
        MakeMovingHangedRagdoll(lRig, "MovingPrisoner", lLevel, new Vector3(88f, 6.9f, 0f));
        MakeHangedRagdoll(lRig, "Prisoner", lLevel, new Vector3(98f, 6.9f, 0f), false);

        MakeCheckpoint(lRig, "Checkpoint2", new Vector3(108f, 1.5f, 0f));
        MakePnj(lRig, new Vector3(116f, 1.5f, 0f));

        Teleporter lTeleporter = MakeBox("Teleporter", lLevel, new Vector3(124f, 1.5f, 0f), new Vector2(1f, 2f), "Teleporter").gameObject.AddComponent<Teleporter>();
        Transform lExit = Make("TeleporterExit", lLevel).transform;
        lExit.position = new Vector3(132f, 1.5f, 0f);
        Set(lTeleporter, "_Destination", lExit);

        BuildProps(lLevel);
        MakeCheckpoint(lRig, "WinCheckpoint", new Vector3(160f, 1.5f, 0f), true);
        MakeBox("WallRight", lLevel, new Vector3(167f, 10f, 0f), new Vector2(2f, 20f), "Ground");
    }

    /// <summary>
    /// Level two: the shared rig with GameManager.isLevelOne false and a checkpoint at the player's
    /// spawn (ClosestCheckpoint respawns need a visited one); the boss room (region BossRoom) joins
    /// it through the LevelRig and the public Make helpers below.
    /// </summary>
    private static void BuildLevelTwo()
    {
        LevelRig lRig = BuildLevel(false);
        MakeCheckpoint(lRig, "SpawnCheckpoint", new Vector3(0f, 1.5f, 0f));
        BuildBossRoom(lRig, 10f);
    }

    /// <summary>
    /// The camera, managers, HUD and menus, touch buttons, prefabs, player and the start of the
    /// ground shared by both levels: ground from x = -12 to 170 (top y = 0), a tall left wall at
    /// x = -10, a kill zone across the sky at y = 40 and the player standing at x = 0. Level one
    /// uses LastCheckpoint respawns (a death before any checkpoint shows the lose screen), level two
    /// ClosestCheckpoint.
    /// </summary>
    public static LevelRig BuildLevel(bool pIsLevelOne)
    {
        LevelRig lRig = new LevelRig();

        // Managers.
        lRig.gameManager = Make("GameManager").AddComponent<Managers.GameManager>();
        lRig.gameManager.isLevelOne = pIsLevelOne;
        Make("SoundManager").AddComponent<SoundManager>();
        Make("InputManager").AddComponent<InputManager>();
        Timer lTimer = Make("Timer").AddComponent<Timer>();

        // Camera: follows the player through its rig, CameraManager moves it by offsets.
        GameObject lCameraRig = Make("CameraRig");
        lCameraRig.AddComponent<FollowObject>();
        GameObject lCamera = Make("MainCamera", lCameraRig.transform);
        lCamera.tag = "MainCamera";
        lCamera.transform.localPosition = new Vector3(0f, 3f, -10f);
        Camera lCameraComponent = lCamera.AddComponent<Camera>();
        lCameraComponent.orthographic = true;
        lCameraComponent.orthographicSize = 12f;
        lCamera.AddComponent<CameraManager>();

        // UI: the ViewManager first, so its Start hides the views before theirs run.
        lRig.canvas = Make("Canvas").transform;
        ViewManager lViewManager = Make("ViewManager").AddComponent<ViewManager>();
        Image lVignetteImage = Make("Vignette", lRig.canvas).AddComponent<Image>();
        lVignetteImage.material = new Material(Shader.Find("UI/Vignette"));
        Set(lVignetteImage.gameObject.AddComponent<Vignette>(), "_Image", lVignetteImage);

        GameHudView lHud = Make("GameHudView", lRig.canvas).AddComponent<GameHudView>();
        Button lPause = MakeButton("PauseButton", lHud.transform, "Pause");
        lPause.gameObject.AddComponent<PauseButton>();
        Set(lHud, "_PauseButton", lPause);
        Set(lHud, "_CoinsText", MakeText("CoinsText", lHud.transform, "0"));
        Set(lTimer, "_TimerText", MakeText("TimerText", lHud.transform, ""));

        PauseMenuView lPauseMenu = Make("PauseMenuView", lRig.canvas).AddComponent<PauseMenuView>();
        Set(lPauseMenu, "_Return", MakeButton("Return", lPauseMenu.transform));
        Set(lPauseMenu, "_Home", MakeButton("Home", lPauseMenu.transform));
        WinScreen lWin = Make("WinScreen", lRig.canvas).AddComponent<WinScreen>();
        Set(lWin, "_Home", MakeButton("WinHome", lWin.transform, "Home"));
        Set(lWin, "_Replay", MakeButton("Replay", lWin.transform));
        LooseScreen lLoose = Make("LooseScreen", lRig.canvas).AddComponent<LooseScreen>();
        Set(lLoose, "_Home", MakeButton("LooseHome", lLoose.transform, "Home"));

        lViewManager.startingView = lHud;
        Set(lViewManager, "_Views", new View[] { lHud, lPauseMenu, lWin, lLoose });
        Set(lRig.gameManager, "_WinScreen", lWin);
        Set(lRig.gameManager, "_LooseScreen", lLoose);

        BuildAndroidButtons(lRig.canvas);

        // Prefabs (assets): never awoken, only instantiated.
        ParticleSystem lWalk = MakeParticlePrefab("WalkParticle");
        ParticleSystem lJump = MakeParticlePrefab("JumpParticle");
        ParticleSystem lRespawnWhite = MakeParticlePrefab("RespawnWhiteParticle");
        ParticleSystem lRespawn = MakeParticlePrefab("RespawnParticle");
        ParticleSystem lDeath = MakeParticlePrefab("DeathParticle");
        ParticleSystem lDeathExplosion = MakeParticlePrefab("DeathExplosionParticle");
        ParticleSystem lGravityExplosion = MakeParticlePrefab("GravityExplosionParticle");
        lRig.coinParticle = MakeParticlePrefab("CoinParticle");
        lRig.bossCoinParticle = MakeParticlePrefab("BossCoinParticle");
        lRig.hitParticle = MakeParticlePrefab("HitParticle");
        lRig.ropeSegment = MakeRopeSegmentPrefab();

        lRig.player = MakePlayer(new Vector3(0f, 1.5f, 0f), lWalk, lJump);
        PlayerVFX lVfx = lRig.player.GetComponent<PlayerVFX>();
        Set(lVfx, "_PlayerRespawnParticleWhite", lRespawnWhite);
        Set(lVfx, "_PlayerRespawnParticle", lRespawn);
        Set(lVfx, "_PlayerDeathParticle", lDeath);
        Set(lVfx, "_PlayerDeathExplosionParticle", lDeathExplosion);
        Set(lVfx, "_GravityExplosionParticles", lGravityExplosion);

        // Ground, walls and the sky kill zone of the start.
        Transform lTerrain = Make("Terrain").transform;
        MakeBox("Ground", lTerrain, new Vector3(79f, -1f, 0f), new Vector2(182f, 2f), "Ground");
        MakeBox("WallLeft", lTerrain, new Vector3(-11f, 10f, 0f), new Vector2(2f, 20f), "Ground");
        MakeBox("SkyKillZone", lTerrain, new Vector3(79f, 40f, 0f), new Vector2(182f, 2f), "Killzone");

        lRig.checkpointHandler = Make("CheckpointHandler").AddComponent<CheckpointHandler>();
        Set(lRig.checkpointHandler, "SelectedRespawnMode", pIsLevelOne ? RespawnMode.LastCheckpoint : RespawnMode.ClosestCheckpoint);
        lRig.collectibleContainer = Make("CollectibleContainer").AddComponent<CollectibleContainer>();
        return lRig;
    }

    /// <summary>
    /// The touch controls: jump, gravity and god buttons, and the joystick whose background sits at
    /// (200, 200) in screen coordinates.
    /// </summary>
    private static void BuildAndroidButtons(Transform pCanvas)
    {
        AndroidButtonsHandler lHandler = Make("AndroidButtons", pCanvas).AddComponent<AndroidButtonsHandler>();
        Set(lHandler, "_JumpButton", MakeButton("JumpButton", lHandler.transform, "Jump"));
        Button lGravity = MakeButton("GravityButton", lHandler.transform, "Gravity");
        lGravity.onClick.AddListener(lHandler.OnGravityButtonPressed);
        Set(lHandler, "_GravityButton", lGravity);
        Button lGod = MakeButton("GodButton", lHandler.transform, "God");
        lGod.onClick.AddListener(lHandler.OnGodButtonPressed);
        Set(lHandler, "_GodButton", lGod);

        GameObject lJoystick = Make("Joystick", lHandler.transform);
        GameObject lBackground = Make("JoystickBackground", lJoystick.transform);
        lBackground.AddComponent<RectTransform>().position = new Vector3(200f, 200f, 0f);
        lBackground.AddComponent<JoystickBackground>();
        GameObject lKnob = Make("JoystickKnob", lBackground.transform);
        lKnob.AddComponent<RectTransform>().position = new Vector3(200f, 200f, 0f);
        Set(lHandler, "_JoystickParent", lJoystick);
        Set(lHandler, "_Joystick", lKnob.AddComponent<JoystickController>());
    }

    /// <summary>
    /// The player: a 1 × 2 collision box centred on the object, head and feet at its top and
    /// bottom, a sprite child with the Animator, and its gravity particles.
    /// </summary>
    private static Player MakePlayer(Vector3 pPosition, ParticleSystem pWalk, ParticleSystem pJump)
    {
        GameObject lObject = Make("Player");
        lObject.transform.position = pPosition;
        lObject.layer = Layer("Player");
        Player lPlayer = lObject.AddComponent<Player>();
        PlayerMove lMove = lObject.AddComponent<PlayerMove>();
        PlayerCollision lCollision = lObject.AddComponent<PlayerCollision>();
        PlayerGravityMode lGravity = lObject.AddComponent<PlayerGravityMode>();
        PlayerVFX lVfx = lObject.AddComponent<PlayerVFX>();
        lObject.AddComponent<PlayerSpawn>();

        Transform lHead = Make("PlayerHead", lObject.transform).transform;
        lHead.localPosition = new Vector3(0f, 1f, 0f);
        Transform lFeet = Make("PlayerFeet", lObject.transform).transform;
        lFeet.localPosition = new Vector3(0f, -1f, 0f);
        Transform lOffset = Make("PlayerOffset", lObject.transform).transform;
        lOffset.localPosition = new Vector3(0f, -1f, 0f);
        GameObject lSprite = Make("PlayerSprite", lObject.transform);
        lSprite.AddComponent<SpriteRenderer>().size = new Vector2(1f, 2f);
        lSprite.AddComponent<Animator>();
        lSprite.AddComponent<PlayerAnimator>();
        ParticleSystem lGravityParticles = Make("PlayerGravityParticles", lObject.transform).AddComponent<ParticleSystem>();

        lPlayer.Config = ScriptableObject.CreateInstance<PlayerConfig>();
        lPlayer.PlayerGravityModeRef = lGravity;
        Set(lPlayer, "_PlayerMove", lMove);
        lPlayer._PlayerCollision = lCollision;
        Set(lPlayer, "_PlayerWalkParticle", pWalk);
        Set(lPlayer, "_PlayerJumpParticle", pJump);
        Set(lPlayer, "_Offset", lOffset);

        Set(lMove, "_Player", lPlayer);
        Set(lMove, "_PlayerGravityMode", lGravity);
        Set(lMove, "_PlayerCollision", lCollision);

        Set(lCollision, "_PlayerGravityMode", lGravity);
        lCollision.Head = lHead;
        lCollision.Feet = lFeet;
        lCollision.boxSize = new Vector2(1f, 2f);
        lCollision.raycastOffset = 1f;
        lCollision.platformLayer = Mask("Ground", "Platform");
        lCollision.groundLayers = Mask("Ground", "Platform");
        lCollision.killZoneLayer = Mask("Killzone");
        lCollision.checkpointLayer = Mask("Checkpoint");
        lCollision.collectibleLayer = Mask("Collectible");
        lCollision.prisonerLayer = Mask("Prisoner");
        lCollision.teleporterLayer = Mask("Teleporter");

        Set(lGravity, "_Player", lPlayer);
        Set(lGravity, "_PlayerCollision", lCollision);

        Set(lVfx, "_Player", lPlayer);
        Set(lVfx, "_PlayerCollision", lCollision);
        Set(lVfx, "_GravityModeParticles", lGravityParticles);
        Set(lVfx, "_PlayerDeathScreenShakeCurve", FadingCurve());
        return lPlayer;
    }

    #region Level parts

    /// <summary>
    /// The number of a layer named in Register.
    /// </summary>
    private static int Layer(string pName)
    {
        return LayerMask.NameToLayer(pName);
    }

    /// <summary>
    /// A mask of the named layers.
    /// </summary>
    private static LayerMask Mask(params string[] pNames)
    {
        int lMask = 0;

        foreach (string lName in pNames)
        {
            lMask |= 1 << Layer(lName);
        }

        return lMask;
    }

    /// <summary>
    /// A curve from 1 down to 0, for screen shakes that fade out.
    /// </summary>
    private static AnimationCurve FadingCurve()
    {
        return new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
    }

    /// <summary>
    /// An object at a world position with a box collider (and a sprite of the same size) on a
    /// layer, tagged when a tag is given.
    /// </summary>
    public static BoxCollider2D MakeBox(string pName, Transform pParent, Vector3 pPosition, Vector2 pSize, string pLayer, string pTag = null)
    {
        GameObject lObject = Make(pName, pParent);
        lObject.transform.position = pPosition;
        lObject.layer = Layer(pLayer);

        if (pTag != null)
        {
            lObject.tag = pTag;
        }

        lObject.AddComponent<SpriteRenderer>().size = pSize;
        BoxCollider2D lBox = lObject.AddComponent<BoxCollider2D>();
        lBox.size = pSize;
        return lBox;
    }

    /// <summary>
    /// A particle system marked as an asset, for the scripts to instantiate.
    /// </summary>
    public static ParticleSystem MakeParticlePrefab(string pName)
    {
        GameObject lObject = Make(pName);
        ParticleSystem lParticle = lObject.AddComponent<ParticleSystem>();
        Engine.MakePrefab(lObject);
        return lParticle;
    }

    /// <summary>
    /// A particle system in the scene under a parent.
    /// </summary>
    private static ParticleSystem MakeParticle(string pName, Transform pParent)
    {
        return Make(pName, pParent).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// The hanged ragdolls' rope segment: a hinge on a body, half a unit long.
    /// </summary>
    private static HingeJoint2D MakeRopeSegmentPrefab()
    {
        GameObject lObject = Make("RopeSegment");
        lObject.AddComponent<SpriteRenderer>().size = new Vector2(0.1f, 0.5f);
        lObject.AddComponent<Rigidbody2D>();
        HingeJoint2D lHinge = lObject.AddComponent<HingeJoint2D>();
        Engine.MakePrefab(lObject);
        return lHinge;
    }

    /// <summary>
    /// A checkpoint (1 × 2 trigger on the Checkpoint layer, with the Animator it lights) under the
    /// level's CheckpointHandler; the player respawns at its position.
    /// </summary>
    public static Checkpoint MakeCheckpoint(LevelRig pRig, string pName, Vector3 pPosition, bool pIsWin = false)
    {
        BoxCollider2D lBox = MakeBox(pName, pRig.checkpointHandler.transform, pPosition, new Vector2(1f, 2f), "Checkpoint");
        Checkpoint lCheckpoint = lBox.gameObject.AddComponent<Checkpoint>();
        Set(lCheckpoint, "_AnimatorCheckpoint", lBox.gameObject.AddComponent<Animator>());
        Set(lCheckpoint, "_IsWinCheckPoint", pIsWin);
        return lCheckpoint;
    }

    /// <summary>
    /// A collectible (1 × 1 on the Collectible layer) under the level's CollectibleContainer, whose
    /// child order is its saved index.
    /// </summary>
    public static Collectible MakeCoin(LevelRig pRig, string pName, Vector3 pPosition, Collectible.CollectibleType pType)
    {
        BoxCollider2D lBox = MakeBox(pName, pRig.collectibleContainer.transform, pPosition, Vector2.one, "Collectible");
        Collectible lCoin = lBox.gameObject.AddComponent<Collectible>();
        lCoin.collectibleType = pType;
        Set(lCoin, "_CoinParticle", pRig.coinParticle);
        Set(lCoin, "_BossCoinParticle", pRig.bossCoinParticle);
        return lCoin;
    }

    /// <summary>
    /// A 1.5 × 1 spike that moves one unit along its up on each double jump: raised it is on the
    /// Killzone layer, lowered on Default.
    /// </summary>
    public static ToggleSpikes MakeToggleSpikes(string pName, Transform pParent, Vector3 pPosition, bool pIsUp)
    {
        BoxCollider2D lBox = MakeBox(pName, pParent, pPosition, new Vector2(1.5f, 1f), pIsUp ? "Killzone" : "Default");
        ToggleSpikes lSpikes = lBox.gameObject.AddComponent<ToggleSpikes>();
        lSpikes._IsTrigger = pIsUp;
        return lSpikes;
    }

    /// <summary>
    /// A 4 × 0.5 platform tagged MovingPlatform on the Platform layer. Linear and circular modes use
    /// the target point (the end of the trip, the centre of the circle); the path mode a
    /// LineRenderer through the points.
    /// </summary>
    private static MovablePlatform MakeMovablePlatform(string pName, Transform pParent, Vector3 pPosition, string pMode, bool pWaitPlayer, float pTime, Vector3? pTarget, Vector3[] pPath)
    {
        BoxCollider2D lBox = MakeBox(pName, pParent, pPosition, new Vector2(4f, 0.5f), "Platform", Global.TAG_MOVING_PLATFORM);
        MovablePlatform lPlatform = lBox.gameObject.AddComponent<MovablePlatform>();
        FieldInfo lMode = typeof(MovablePlatform).GetField("PlatformMode", BindingFlags.Instance | BindingFlags.NonPublic);
        lMode.SetValue(lPlatform, System.Enum.Parse(lMode.FieldType, pMode));
        lPlatform.ShouldWaitPlayer = pWaitPlayer;
        Set(lPlatform, "GoToTime", pTime);

        if (pTarget.HasValue)
        {
            Transform lTarget = Make(pName + "Target", pParent).transform;
            lTarget.position = pTarget.Value;
            Set(lPlatform, "TargetTransform", lTarget);
        }

        if (pPath != null)
        {
            LineRenderer lLine = Make(pName + "Path", pParent).AddComponent<LineRenderer>();
            lLine.positionCount = pPath.Length;
            lLine.SetPositions(pPath);
            Set(lPlatform, "lineRenderer", lLine);
        }

        return lPlatform;
    }

    /// <summary>
    /// A breaking platform: child 0 the solid 4 × 0.5 platform (tagged BreakablePlatform), child 1
    /// its four falling parts (hidden), child 2 a spike holder (base and a lowered toggle spike).
    /// </summary>
    private static DestructiblePlatform MakeDestructiblePlatform(string pName, Transform pParent, Vector3 pPosition)
    {
        GameObject lRoot = Make(pName, pParent);
        lRoot.transform.position = pPosition;
        DestructiblePlatform lPlatform = lRoot.AddComponent<DestructiblePlatform>();

        BoxCollider2D lSolid = MakeBox(pName + "Solid", lRoot.transform, pPosition, new Vector2(4f, 0.5f), "Platform", Global.TAG_BREAKABLE_PLATFORM);
        GameObject lParts = Make(pName + "Parts", lRoot.transform);

        for (int i = 0; i < 4; i++)
        {
            GameObject lPart = Make(pName + "Part" + (i + 1), lParts.transform);
            lPart.transform.position = pPosition + new Vector3(i - 1.5f, 0f, 0f);
            lPart.AddComponent<SpriteRenderer>().size = new Vector2(1f, 0.5f);
            lPart.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }

        lParts.SetActive(false);

        GameObject lHolder = Make(pName + "SpikeHolder", lRoot.transform);
        Make(pName + "SpikeBase", lHolder.transform).AddComponent<SpriteRenderer>();
        MakeToggleSpikes(pName + "Spike", lHolder.transform, pPosition + new Vector3(1.25f, -0.3f, 0f), false);

        Set(lPlatform, "_DestroyablePlatform", lSolid.transform);
        Set(lPlatform, "_PhysicDestroyablePlatform", lParts.transform);
        return lPlatform;
    }

    /// <summary>
    /// A sprite of that size that flashes white when its ragdoll is struck.
    /// </summary>
    private static void AddFlashSprite(GameObject pObject, Vector2 pSize)
    {
        SpriteRenderer lSprite = pObject.AddComponent<SpriteRenderer>();
        lSprite.size = pSize;
        Set(pObject.AddComponent<HitFlash>(), "_SpriteRenderer", lSprite);
    }

    /// <summary>
    /// A ragdoll limb or body part: a body, a sprite that flashes when struck, and a hinge (off
    /// until the rope or the body uses it, unless pHinged: held to the body until struck off).
    /// </summary>
    private static GameObject MakeLimb(string pName, Transform pParent, Vector3 pLocal, bool pHinged = false)
    {
        GameObject lLimb = Make(pName, pParent);
        lLimb.transform.localPosition = pLocal;
        AddFlashSprite(lLimb, new Vector2(0.3f, 0.8f));
        lLimb.AddComponent<Rigidbody2D>();
        lLimb.AddComponent<HingeJoint2D>().enabled = pHinged;
        return lLimb;
    }

    /// <summary>
    /// A prisoner hung by its left arm from an anchor at pPosition by a rope of RopeSegment copies:
    /// child 0 the anchor, child 1 the ragdoll (body 1 × 1.5 on the Prisoner layer, 2.5 below the
    /// anchor, with one hinge per limb), then the slash and hit particles.
    /// </summary>
    public static HangedRagdoll MakeHangedRagdoll(LevelRig pRig, string pName, Transform pParent, Vector3 pPosition, bool pInBossRoom)
    {
        GameObject lRoot = Make(pName, pParent);
        lRoot.transform.position = pPosition;
        HangedRagdoll lRagdoll = lRoot.AddComponent<HangedRagdoll>();

        GameObject lAnchor = Make(pName + "Anchor", lRoot.transform);
        lAnchor.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        GameObject lDoll = Make(pName + "Ragdoll", lRoot.transform);
        lDoll.transform.localPosition = new Vector3(0f, -2.5f, 0f);
        HitFlashManager lFlashes = lDoll.AddComponent<HitFlashManager>();

        GameObject lBody = Make(pName + "Body", lDoll.transform);
        lBody.layer = Layer("Prisoner");
        AddFlashSprite(lBody, new Vector2(1f, 1.5f));
        lBody.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
        Rigidbody2D lBodyRb = lBody.AddComponent<Rigidbody2D>();

        string[] lLimbs = { "LeftArm", "RightArm", "LeftLeg", "RightLeg" };
        Vector3[] lPlaces = { new Vector3(-0.6f, 0.6f, 0f), new Vector3(0.6f, 0.6f, 0f), new Vector3(-0.3f, -1.1f, 0f), new Vector3(0.3f, -1.1f, 0f) };

        for (int i = 0; i < lLimbs.Length; i++)
        {
            GameObject lLimb = MakeLimb(pName + lLimbs[i], lDoll.transform, lPlaces[i]);
            HingeJoint2D lJoint = lBody.AddComponent<HingeJoint2D>();
            lJoint.connectedBody = lLimb.GetComponent<Rigidbody2D>();
            Set(lRagdoll, "_" + lLimbs[i], lLimb.GetComponent<Rigidbody2D>());
        }

        Set(lRagdoll, "_Body", lBodyRb);
        Set(lRagdoll, "_AnchorPoint", lAnchor.transform);
        Set(lRagdoll, "_HingePrefab", pRig.ropeSegment);
        Set(lRagdoll, "_HitFlashManager", lFlashes);
        Set(lRagdoll, "_ScreenShakeCurve", FadingCurve());
        Set(lRagdoll, "_InBossRoom", pInBossRoom);
        Set(lRagdoll, "_SlashParticleRigth", MakeParticle(pName + "SlashRight", lRoot.transform));
        Set(lRagdoll, "_SlashParticleLeft", MakeParticle(pName + "SlashLeft", lRoot.transform));
        Set(lRagdoll, "_HitParticles", MakeParticle(pName + "Hit", lRoot.transform));
        return lRagdoll;
    }

    /// <summary>
    /// A prisoner on a springy rope from pPosition, hung by its left arm: start point and ragdoll at
    /// the root, body 1 × 1.5 on the Prisoner layer 3.5 below, arms with a hand anchor as child 0,
    /// legs holding an anchor and the two legs.
    /// </summary>
    private static MovingHangedRagdoll MakeMovingHangedRagdoll(LevelRig pRig, string pName, Transform pParent, Vector3 pPosition)
    {
        GameObject lRoot = Make(pName, pParent);
        lRoot.transform.position = pPosition;
        MovingHangedRagdoll lRagdoll = lRoot.AddComponent<MovingHangedRagdoll>();
        Transform lStart = Make(pName + "Start", lRoot.transform).transform;
        GameObject lDoll = Make(pName + "Ragdoll", lRoot.transform);
        HitFlashManager lFlashes = lDoll.AddComponent<HitFlashManager>();

        GameObject lBody = Make(pName + "Body", lDoll.transform);
        lBody.transform.localPosition = new Vector3(0f, -3.6f, 0f);
        lBody.layer = Layer("Prisoner");
        AddFlashSprite(lBody, new Vector2(1f, 1.5f));
        lBody.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);

        GameObject lLeftArm = MakeLimb(pName + "LeftArm", lDoll.transform, new Vector3(-0.5f, -2.6f, 0f), true);
        lLeftArm.AddComponent<FixedJoint2D>().enabled = false;
        Make(pName + "LeftHand", lLeftArm.transform);
        GameObject lRightArm = MakeLimb(pName + "RightArm", lDoll.transform, new Vector3(0.5f, -2.6f, 0f), true);
        lRightArm.AddComponent<FixedJoint2D>().enabled = false;
        Make(pName + "RightHand", lRightArm.transform);
        GameObject lLegs = Make(pName + "Legs", lDoll.transform);
        lLegs.transform.localPosition = new Vector3(0f, -4.3f, 0f);
        lLegs.AddComponent<Rigidbody2D>();
        lLegs.AddComponent<FixedJoint2D>().enabled = false;
        Make(pName + "LegsAnchor", lLegs.transform);

        foreach (string lSide in new[] { "Left", "Right" })
        {
            MakeLimb(pName + lSide + "Leg", lLegs.transform, new Vector3(lSide == "Left" ? -0.25f : 0.25f, -0.5f, 0f), true).AddComponent<FixedJoint2D>().enabled = false;
        }

        Set(lRagdoll, "_StartPoint", lStart);
        Set(lRagdoll, "_ConfigurationType", MovingHangedRagdoll.EConfigurationType.LeftArm);
        Set(lRagdoll, "_LeftArmTrans", lLeftArm.transform);
        Set(lRagdoll, "_RightArmTrans", lRightArm.transform);
        Set(lRagdoll, "_LegsTrans", lLegs.transform);
        Set(lRagdoll, "_Ragdoll", lDoll);
        Set(lRagdoll, "_Rigidbody", lBody.AddComponent<Rigidbody2D>());
        Set(lRagdoll, "_HitFlashManager", lFlashes);
        Set(lRagdoll, "_SlashParticleRigth", MakeParticle(pName + "SlashRight", lRoot.transform));
        Set(lRagdoll, "_SlashParticleLeft", MakeParticle(pName + "SlashLeft", lRoot.transform));
        Set(lRagdoll, "_HitParticles", MakeParticle(pName + "Hit", lRoot.transform));
        return lRagdoll;
    }

    /// <summary>
    /// The NPC and its dialogue box on the canvas: two typed lines, an arrow, and the sacrifice
    /// illustration shown after the dialogue.
    /// </summary>
    private static void MakePnj(LevelRig pRig, Vector3 pPosition)
    {
        GameObject lPnj = Make("PNJ");
        lPnj.transform.position = pPosition;
        lPnj.AddComponent<SpriteRenderer>().size = new Vector2(1f, 2f);
        lPnj.AddComponent<PNJ>();

        GameObject lDialogue = Make("PNJText", pRig.canvas);
        lDialogue.AddComponent<CanvasGroup>().alpha = 0f;
        PNJText lText = lDialogue.AddComponent<PNJText>();
        GameObject lBox = Make("DialogueBox", lDialogue.transform);
        lBox.AddComponent<Image>();
        GameObject lLines = Make("DialogueLines", lDialogue.transform);
        Make("DialogueLine1", lLines.transform).AddComponent<TextMeshProUGUI>().text = "You made it this far? Few prisoners do.";
        Make("DialogueLine2", lLines.transform).AddComponent<TextMeshProUGUI>().text = "Sacrifice yourself to turn the world upside down.";
        GameObject lArrow = Make("DialogueArrow", lDialogue.transform);
        lArrow.AddComponent<Image>();
        // Beside the dialogue, not under it: the dialogue's own group has faded out when it shows.
        GameObject lIllu = Make("SacrificeIllu", pRig.canvas);
        lIllu.AddComponent<CanvasGroup>().alpha = 0f;
        lIllu.AddComponent<Image>();

        Set(lText, "_TextParent", lLines);
        Set(lText, "_DialogueBox", lBox);
        Set(lText, "_Arrow", lArrow);
        Set(lText, "_SacrificeIllu", lIllu);
    }

    /// <summary>
    /// The props of the end of the run: a crushing wall above, a falling rock, the parallax
    /// background, a follower light, fading signs and the gravity ground particles.
    /// </summary>
    private static void BuildProps(Transform pLevel)
    {
        WallCrush lCrush = MakeBox("CrushWall", pLevel, new Vector3(136f, 12f, 0f), new Vector2(2f, 4f), "Default").gameObject.AddComponent<WallCrush>();
        Set(lCrush, "_Delay", 1f);
        Set(lCrush, "_TravelTime", 1f);
        Set(lCrush, "_FinalXPos", 140f);

        GameObject lRock = Make("FallingRock", pLevel);
        lRock.transform.position = new Vector3(142f, 30f, 0f);
        lRock.AddComponent<SpriteRenderer>();
        lRock.AddComponent<FallingRock>();

        GameObject lParallax = Make("ParallaxBack", pLevel);
        lParallax.transform.position = new Vector3(0f, 0f, 10f);
        lParallax.AddComponent<SpriteRenderer>().size = new Vector2(60f, 30f);
        lParallax.AddComponent<Parallax>().parallaxEffect = 0.5f;

        GameObject lFollower = Make("PlayerLight", pLevel);
        lFollower.AddComponent<SpriteRenderer>();
        lFollower.AddComponent<FollowObject>();

        MakeFade("FadeLoop", pLevel, new Vector3(144f, 4f, 0f), "_PlayOnStart", "_Looping", "_ReversedFadeAfterPlaying");
        MakeFade("FadeHide", pLevel, new Vector3(146f, 4f, 0f), "_PlayOnStartAfter", "_DesactivateOnFinish", "Out");
        MakeFade("FadeDestroy", pLevel, new Vector3(148f, 4f, 0f), "_PlayOnStart", "_DestroyOnFinish", "Out");

        GameObject lGroundParticles = Make("GroundParticles", pLevel);
        lGroundParticles.AddComponent<ActivateGroundParticle>().isGravity = true;
        MakeParticle("GroundParticle1", lGroundParticles.transform);
        MakeParticle("GroundParticle2", lGroundParticles.transform);
    }

    /// <summary>
    /// A FadeTool over a sprite and an image child (1 s fades); each flag names a bool field to set,
    /// "Out" fades out instead of in.
    /// </summary>
    private static void MakeFade(string pName, Transform pParent, Vector3 pPosition, params string[] pFlags)
    {
        GameObject lObject = Make(pName, pParent);
        lObject.transform.position = pPosition;
        BelveNo.Utils.FadeTool lFade = lObject.AddComponent<BelveNo.Utils.FadeTool>();
        Make(pName + "Sprite", lObject.transform).AddComponent<SpriteRenderer>();
        Make(pName + "Image", lObject.transform).AddComponent<Image>();
        Set(lFade, "_FadeDuration", 1f);
        Set(lFade, "_FadePreDuration", 0.5f);

        foreach (string lFlag in pFlags)
        {
            if (lFlag == "Out")
            {
                Set(lFade, "_FadeType", BelveNo.Utils.FadeTool.FadeType.Out);
            }
            else
            {
                Set(lFade, lFlag, true);
            }
        }
    }

    #endregion

    #endregion

    #region BossRoom

    /// <summary>
    /// LevelTwo's boss room and chase, right of the run from pStartX (ground top y = 0; x below is
    /// from pStartX): the boss-door checkpoint (4) raises the entry door (24) out of the way before
    /// the player gets there; the room under a ceiling at y = 12 holds the boss coin (28), three
    /// rotating platforms (36, 46, 56 at y = 5) and the pillar (41, risen in phase 3), six floor
    /// spikes (31 to 66), three prisoners that come down from above to hang under the ceiling (40,
    /// 50, 60; struck from the ceiling in inverse gravity), the boss (waiting above the room) and
    /// BossManager; the exit door (76) drops when the boss dies; then the chase: checkpoint 80, chase
    /// pickup 84, last pickup 110, end wall 117. LevelTwo's builder calls it after BuildLevel with the
    /// x where its run ends (its ground reaching pStartX - 2).
    /// </summary>
    private static void BuildBossRoom(LevelRig pRig, float pStartX)
    {
        Transform lRoom = Make("BossRoom").transform;
        Vector3 lX = new Vector3(pStartX, 0f, 0f);

        // Ground, ceiling, doors and walls.
        MakeBox("BossGround", lRoom, lX + new Vector3(58f, -1f, 0f), new Vector2(120f, 2f), "Ground");
        MakeBox("BossCeiling", lRoom, lX + new Vector3(50f, 12.5f, 0f), new Vector2(54f, 1f), "Ground", Global.TAG_CEIL);
        GameObject lEntryDoor = MakeBox("BossEntryDoor", lRoom, lX + new Vector3(24f, 6f, 0f), new Vector2(2f, 12f), "Ground").gameObject;
        MakeBox("BossDoor", lRoom, lX + new Vector3(76f, 4.5f, 0f), new Vector2(2f, 9f), "Ground").gameObject.AddComponent<BossDoor>();
        MakeBox("BossDoorLintel", lRoom, lX + new Vector3(76f, 11f, 0f), new Vector2(2f, 4f), "Ground");
        MakeBox("BossEndWall", lRoom, lX + new Vector3(117f, 10f, 0f), new Vector2(2f, 20f), "Ground");

        Checkpoint lDoorCheckpoint = MakeCheckpoint(pRig, "BossDoorCheckpoint", lX + new Vector3(4f, 1.5f, 0f));
        Set(lDoorCheckpoint, "_IsBossDoor", true);
        Set(lDoorCheckpoint, "_BossDoor", lEntryDoor);
        Set(lDoorCheckpoint, "_PointToZoom", lEntryDoor);
        Set(lDoorCheckpoint, "heightAdded", 10f);
        lDoorCheckpoint._IsBossPhase1 = true;
        MakeCheckpoint(pRig, "BossChaseCheckpoint", lX + new Vector3(80f, 1.5f, 0f))._IsBossPhase2 = true;

        Collectible lBossCoin = MakeCoin(pRig, "BossCoin", lX + new Vector3(28f, 1.5f, 0f), Collectible.CollectibleType.BossCoin);
        MakeCoin(pRig, "BossChaseStart", lX + new Vector3(84f, 1.5f, 0f), Collectible.CollectibleType.SlowMo)._IsBossStartChase = true;
        MakeCoin(pRig, "BossChaseEnd", lX + new Vector3(110f, 1.5f, 0f), Collectible.CollectibleType.SlowMo)._IsLast = true;

        // Platforms that shake through their frame, then turn; the pillar is the container's last child.
        Transform lPlatforms = Make("BossPlatforms", lRoom).AddComponent<RotatePlatformContainer>().transform;
        List<Transform> lFrames = new List<Transform>();

        for (int i = 1; i <= 3; i++)
        {
            Transform lPlatform = MakeBox("BossPlatform" + i, lPlatforms, lX + new Vector3(26f + 10f * i, 5f, 0f), new Vector2(4f, 0.5f), "Platform").transform;
            GameObject lFrame = Make("BossPlatformFrame" + i, lPlatform);
            lFrame.AddComponent<SpriteRenderer>().size = new Vector2(4.4f, 0.9f);
            lFrames.Add(lFrame.transform);
        }

        MakeBox("BossPillar", lPlatforms, lX + new Vector3(41f, -2f, 0f), new Vector2(2f, 4f), "Platform");

        // Floor spikes, lowered in the ground: the boss raises them two units (child 0 is their sprite).
        Transform lSpikes = Make("BossSpikes", lRoom).transform;

        for (int i = 1; i <= 6; i++)
        {
            ToggleSpikes lSpike = MakeToggleSpikes("BossSpike" + i, lSpikes, lX + new Vector3(24f + 7f * i, -0.8f, 0f), false);
            Set(lSpike, "_InBossRoom", true);
            Make("BossSpike" + i + "Sprite", lSpike.transform).AddComponent<SpriteRenderer>().size = new Vector2(1.5f, 1f);
        }

        // Prisoners: the scene's set in the container, and the prefab copied into it after a death.
        Transform lRagdolls = Make("BossRagdollContainer", lRoom).transform;
        lRagdolls.position = lX + new Vector3(50f, 12f, 0f);
        MakeBossRagdolls(pRig, "BossRagdoll", lRagdolls, lRagdolls.position);
        GameObject lRagdollsPrefab = MakeBossRagdolls(pRig, "BossPrefabRagdoll", null, Vector3.zero);
        Engine.MakePrefab(lRagdollsPrefab);

        // The boss: waits at its home above the ceiling, enters to the entry point, roams the area;
        // child 0 is its model, hidden when it dies.
        Transform lHome = Make("BossHome", lRoom).transform;
        lHome.position = lX + new Vector3(50f, 22f, 0f);
        Transform lEntry = Make("BossEntryPoint", lRoom).transform;
        lEntry.position = lX + new Vector3(50f, 7f, 0f);
        SpriteRenderer lArea = Make("BossArea", lRoom).AddComponent<SpriteRenderer>();
        lArea.transform.position = lX + new Vector3(50f, 6f, 0f);
        lArea.size = new Vector2(40f, 8f);

        GameObject lBoss = Make("Boss", lRoom);
        lBoss.transform.position = lHome.position;
        GameObject lModel = Make("BossModel", lBoss.transform);
        SpriteRenderer lSprite = lModel.AddComponent<SpriteRenderer>();
        lSprite.size = new Vector2(3f, 3f);
        HitFlash lFlash = Set(lModel.AddComponent<HitFlash>(), "_SpriteRenderer", lSprite);
        Animator lAnimator = lModel.AddComponent<Animator>();
        lModel.AddComponent<BossAnimator>();
        BossMovement lMovement = lBoss.AddComponent<BossMovement>();
        lMovement.bossAnimator = lAnimator;
        lMovement._HitFlash = lFlash;
        lMovement._HitParticle = MakeParticlePrefab("BossHitParticle");
        lMovement._HitParticleDeathOne = MakeParticlePrefab("BossDeathParticle");
        Set(lMovement, "_Model", lHome);
        Set(lMovement, "_Offset", Make("BossOffset", lBoss.transform).transform);
        Set(lMovement, "areaSpriteRenderer", lArea);
        Set(lMovement, "_PositionToReach", lEntry);

        // The chaser: waits above the room, then runs its two routes through the corridor; it kills.
        BezierFollow lChaser = MakeBox("BossChaser", lRoom, lX + new Vector3(55f, 16f, 0f), new Vector2(2f, 4f), "Killzone").gameObject.AddComponent<BezierFollow>();
        Set(lChaser, "_Routes", new Transform[]
        {
            MakeBossRoute("BossChaseRoute1", lRoom, lX, new Vector3(55f, 16f, 0f), new Vector3(65f, 16f, 0f), new Vector3(72f, 2f, 0f), new Vector3(82f, 2f, 0f)),
            MakeBossRoute("BossChaseRoute2", lRoom, lX, new Vector3(82f, 2f, 0f), new Vector3(92f, 2f, 0f), new Vector3(102f, 2f, 0f), new Vector3(114f, 2f, 0f)),
        });
        Set(lChaser, "_Speed", 0.3f);

        Managers.BossManager lManager = Make("BossManager", lRoom).AddComponent<Managers.BossManager>();
        Set(lManager, "_PathChase", lChaser);
        Set(lManager, "_Animator", lAnimator);
        Set(lManager, "_GroundParticleManager", MakeBossParticles("BossGroundParticles", lRoom, lX + new Vector3(50f, 0f, 0f)));
        Set(lManager, "_GroundParticlePoofManager", MakeBossParticles("BossSpikePoofParticles", lRoom, lX + new Vector3(50f, 0f, 0f)));
        Set(lManager, "_AnimationCurve", FadingCurve());
        lManager._BossPlatformContainerList = lFrames;
        Set(lManager, "_RagdollContainer", lRagdolls);
        Set(lManager, "_BossRagdollPrefab", lRagdollsPrefab.transform);
        Set(lManager, "_BossCoin", lBossCoin.gameObject);
    }

    /// <summary>
    /// Three boss-room prisoners under one group, hung 20 above their place under the ceiling (the
    /// fight brings them down): anchors 20 above pOrigin, 10 to its left, at it and 10 to its right.
    /// </summary>
    private static GameObject MakeBossRagdolls(LevelRig pRig, string pName, Transform pParent, Vector3 pOrigin)
    {
        GameObject lGroup = Make(pName + "s", pParent);

        for (int i = 1; i <= 3; i++)
        {
            MakeHangedRagdoll(pRig, pName + i, lGroup.transform, pOrigin + new Vector3(10f * i - 20f, 20f, 0f), true);
        }

        return lGroup;
    }

    /// <summary>
    /// A chase route: a Transform whose four children are the Bézier control points (x from pX).
    /// </summary>
    private static Transform MakeBossRoute(string pName, Transform pParent, Vector3 pX, params Vector3[] pPoints)
    {
        Transform lRoute = Make(pName, pParent).transform;

        for (int i = 0; i < pPoints.Length; i++)
        {
            Make(pName + "Point" + i, lRoute).transform.position = pX + pPoints[i];
        }

        return lRoute;
    }

    /// <summary>
    /// A particle manager the boss plays (not bound to the player's gravity) with two systems.
    /// </summary>
    private static ActivateGroundParticle MakeBossParticles(string pName, Transform pParent, Vector3 pPosition)
    {
        GameObject lObject = Make(pName, pParent);
        lObject.transform.position = pPosition;
        MakeParticle(pName + "Left", lObject.transform).transform.localPosition = new Vector3(-10f, 0f, 0f);
        MakeParticle(pName + "Right", lObject.transform).transform.localPosition = new Vector3(10f, 0f, 0f);
        return lObject.AddComponent<ActivateGroundParticle>();
    }

    #endregion
}
