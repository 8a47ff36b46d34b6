using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using FMODUnity;

/// <summary>
/// Console host: loads a scene, then plays it from one command a line on standard input and prints
/// what each command changed. Standard output is the host's; the engine log goes to standard error.
/// Commands that act as a player's gesture (press, click) run one frame; the others only set state
/// (hold, release, type, touch, untouch) or show it (state, print) and let `frames` run it.
/// Blank lines and lines starting with # are skipped.
/// </summary>
public static class Program
{
    private const string USAGE = "commands: frames N | press KEY | hold KEY | release KEY | click NAME | type NAME TEXT | touch X Y | untouch | state | print NAME | events NAME... | generate | quit";
    private const string JUMP_BUTTON = "JumpButton";

    /// <summary>
    /// The frame count when a command loaded a scene, until a later frame has run its Starts; else -1.
    /// </summary>
    private static int s_SceneFrame = -1;

    /// <summary>
    /// A command error shown to the player (a missing object, a bad argument), not a game failure.
    /// </summary>
    private sealed class HostError : Exception
    {
        public HostError(string pMessage) : base(pMessage) { }
    }

    /// <summary>
    /// What the change report compares for one scene object.
    /// </summary>
    private sealed class Snap
    {
        public string name;
        public GameObject parent;
        public bool active;
        public string text;
        public bool noise;
    }

    public static void Main(string[] pArgs)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.LoadSceneNow(pArgs.Length > 0 ? pArgs[0] : Global.SCENE_TITLECARD);
        // The scene's first frame runs its Starts (ViewManager wires and hides the views), as
        // Unity does before the player can touch anything.
        Engine.Step(1);
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("view: " + CurrentViews());

        string lLine;

        while ((lLine = Console.ReadLine()) != null)
        {
            string[] lWords = lLine.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            if (lWords.Length == 0 || lWords[0].StartsWith("#"))
            {
                continue;
            }

            if (Console.IsInputRedirected)
            {
                // A scripted run shows each command above what it changed.
                Console.WriteLine("> " + lLine.Trim());
            }

            if (lWords[0] == "quit")
            {
                break;
            }

            Dictionary<GameObject, Snap> lBefore = Snapshot();
            string lScene = SceneManager.GetActiveScene().name;
            ViewManager lManager = FindComponent<ViewManager>();

            try
            {
                Run(lWords, lLine);
            }
            catch (HostError lError)
            {
                Console.WriteLine("error: " + lError.Message);
            }
            catch (Exception lError)
            {
                Console.WriteLine("error: " + lError.GetType().Name + ": " + lError.Message);
                Console.Error.WriteLine(lError);
            }

            PrintChanges(lBefore, lScene, lManager);
        }
    }

    #region Commands

    public static void Run(string[] pWords, string pLine)
    {
        switch (pWords[0])
        {
            case "frames":
                Engine.Step((int)Number(pWords, 1));
                break;
            case "press":
                // A key press is a tap: down and held for one frame, then released.
                KeyCode lKey = Key(pWords);
                Input.Press(lKey);
                Engine.Step(1);
                Input.Release(lKey);
                break;
            case "hold":
                Input.Hold(Key(pWords));
                break;
            case "release":
                Input.Release(Key(pWords));
                break;
            case "click":
                Click(Find(Arg(pWords, 1)));
                break;
            case "type":
                TMP_InputField lField = Find(Arg(pWords, 1)).GetComponent<TMP_InputField>();

                if (lField == null)
                {
                    throw new HostError(pWords[1] + " has no input field");
                }

                string[] lParts = pLine.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                lField.text = lParts.Length > 2 ? lParts[2] : "";
                break;
            case "touch":
                // The joystick's EventTrigger would send its pointer down when the finger lands.
                Input.SetTouches(new Touch { position = new Vector2(Number(pWords, 1), Number(pWords, 2)) });
                FindComponent<JoystickController>()?.OnPointerDown();
                break;
            case "untouch":
                Input.SetTouches();
                FindComponent<JoystickController>()?.OnPointerUp();
                break;
            case "state":
                PrintState();
                break;
            case "print":
                PrintObject(Find(Arg(pWords, 1)));
                break;
            case "events":
                // Unity resolves the tool's relative paths against the project folder.
                Directory.CreateDirectory(Path.GetDirectoryName(EConfigLoader.TOOL_JSON_PATH));
                ScriptableObject.CreateInstance<EConfigLoader>().SaveEvents(pWords.Skip(1).ToList());
                Console.WriteLine($"written: {EConfigLoader.TOOL_JSON_PATH} ({pWords.Length - 1} events)");
                break;
            case "generate":
                DateTime lBefore = File.GetLastWriteTimeUtc(BuildOrEditorScript.TOOL_OUTPUT_PATH);
                ScriptableObject.CreateInstance<BuildOrEditorScript>().GenerateEnum();
                bool lWritten = File.GetLastWriteTimeUtc(BuildOrEditorScript.TOOL_OUTPUT_PATH) != lBefore;
                Console.WriteLine(lWritten ? "written: " + BuildOrEditorScript.TOOL_OUTPUT_PATH : "nothing written: no events");
                break;
            default:
                Console.WriteLine(USAGE);
                break;
        }
    }

    /// <summary>
    /// A tap on a shown button: its onClick, then one frame. The Android jump button has an
    /// EventTrigger instead, which calls the handler's press then release.
    /// </summary>
    private static void Click(GameObject pObject)
    {
        if (!pObject.activeInHierarchy)
        {
            throw new HostError(pObject.name + " is hidden");
        }

        if (pObject.name == JUMP_BUTTON && AndroidButtonsHandler.currentAndroidHandler != null)
        {
            AndroidButtonsHandler.currentAndroidHandler.OnJumpButtonPressed();
            Engine.Step(1);
            AndroidButtonsHandler.currentAndroidHandler.OnJumpButtonUp();
            return;
        }

        Button lButton = pObject.GetComponent<Button>();

        if (lButton == null)
        {
            throw new HostError(pObject.name + " has no Button");
        }

        lButton.onClick.Invoke();
        Engine.Step(1);
    }

    private static string Arg(string[] pWords, int pIndex)
    {
        if (pWords.Length <= pIndex)
        {
            throw new HostError(USAGE);
        }

        return pWords[pIndex];
    }

    private static float Number(string[] pWords, int pIndex)
    {
        if (!float.TryParse(Arg(pWords, pIndex), out float lValue))
        {
            throw new HostError("not a number: " + pWords[pIndex]);
        }

        return lValue;
    }

    private static KeyCode Key(string[] pWords)
    {
        if (!Enum.TryParse(Arg(pWords, 1), true, out KeyCode lKey))
        {
            throw new HostError("unknown key: " + pWords[1]);
        }

        return lKey;
    }

    #endregion

    #region Scene

    /// <summary>
    /// The scene object of that name, a shown one first.
    /// </summary>
    private static GameObject Find(string pName)
    {
        List<GameObject> lFound = Engine.SceneObjects.Where(pObject => pObject.name == pName).ToList();

        if (lFound.Count == 0)
        {
            throw new HostError("no object named " + pName);
        }

        return lFound.FirstOrDefault(pObject => pObject.activeInHierarchy) ?? lFound[0];
    }

    /// <summary>
    /// The first shown object's component of type T, else null.
    /// </summary>
    private static T FindComponent<T>() where T : Component
    {
        foreach (GameObject lObject in Engine.SceneObjects)
        {
            T lComponent = lObject.GetComponent<T>();

            if (lComponent != null && lObject.activeInHierarchy)
            {
                return lComponent;
            }
        }

        return null;
    }

    private static string CurrentViews()
    {
        List<string> lViews = Engine.SceneObjects.Where(pObject => pObject.activeInHierarchy && pObject.GetComponent<View>() != null).Select(pObject => pObject.name).ToList();
        return lViews.Count > 0 ? string.Join(", ", lViews) : "none";
    }

    /// <summary>
    /// The text an object shows: legacy Text, TextMeshPro text or input field, else null.
    /// </summary>
    private static string TextOf(GameObject pObject)
    {
        Text lText = pObject.GetComponent<Text>();
        TMP_Text lTmp = pObject.GetComponent<TMP_Text>();
        TMP_InputField lField = pObject.GetComponent<TMP_InputField>();
        string lValue = lText != null ? lText.text : lTmp != null ? lTmp.text : lField != null ? lField.text : null;
        return lValue == null && (lText != null || lTmp != null || lField != null) ? "" : lValue;
    }

    /// <summary>
    /// The text of the first Text field a component holds (the HUD's coins, the timer's text).
    /// </summary>
    private static string FieldText(Component pOwner)
    {
        if (pOwner == null)
        {
            return "none";
        }

        FieldInfo lField = pOwner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(pField => pField.FieldType == typeof(Text));
        Text lText = lField?.GetValue(pOwner) as Text;
        return lText != null ? lText.text : "none";
    }

    private static string Fmt(object pValue)
    {
        if (pValue is Vector3 lVector)
        {
            return $"({lVector.x:0.##}, {lVector.y:0.##}, {lVector.z:0.##})";
        }

        return pValue is float lFloat ? lFloat.ToString("0.##") : pValue?.ToString() ?? "none";
    }

    #endregion

    #region Output

    private static void PrintState()
    {
        Player lPlayer = Player.Instance;
        bool lHasPlayer = lPlayer != null;

        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("view: " + CurrentViews());
        Console.WriteLine("player: " + (lHasPlayer ? Fmt(lPlayer.transform.position) : "none"));
        Console.WriteLine("mode: " + (lHasPlayer && lPlayer.DoAction != null ? lPlayer.DoAction.Method.Name : "none"));
        Console.WriteLine("gravity: " + (lHasPlayer && lPlayer.PlayerGravityModeRef != null ? lPlayer.PlayerGravityModeRef.CurrentGravity.ToString() : "none"));
        Console.WriteLine("animation: " + (lHasPlayer ? PlayerAnimator.currentState ?? "none" : "none"));
        Console.WriteLine("jumps: " + (lHasPlayer ? lPlayer.jumpCount.ToString() : "none"));
        Console.WriteLine("coins: " + FieldText(GameHudView.Instance));
        Console.WriteLine("timer: " + FieldText(Timer.Instance));
        Console.WriteLine("timescale: " + Fmt(Time.timeScale));
        Console.WriteLine("vignette: " + (Vignette.Instance != null ? Fmt(Vignette.Instance.radius) : "none"));
        Console.WriteLine("zoom: " + (Camera.main != null ? Fmt(Camera.main.orthographicSize) : "none"));
        Console.WriteLine("language: " + LocalizationManager.currentLanguage);
        Console.WriteLine("connected: " + UserManager.IsUserConnected());
        // What FMOD would be playing (the music) and its parameters, as the sound stand-in keeps them.
        Console.WriteLine("sound: " + string.Join(", ", RuntimeManager.Instances.Where(pSound => pSound.IsPlaying).Select(pSound => pSound.Path).DefaultIfEmpty("none")));
        Console.WriteLine("sound parameters: " + string.Join(", ", RuntimeManager.ParameterValues.Select(pPair => pPair.Key + " " + Fmt(pPair.Value)).DefaultIfEmpty("none")));

        foreach (UserData lUser in LeaderboardUtils.GetLeaderboard(-1))
        {
            Console.WriteLine($"user {lUser.username}: total {lUser.totalScore}");

            for (int i = 0; i < lUser.levelStats.Count; i++)
            {
                LevelStats lStats = lUser.levelStats[i];
                Console.WriteLine($"  level {i}: score {lStats.score}, time {Fmt(lStats.time)}, coins {lStats.coins}, checkpoint {Fmt(lStats.checkpoint)}");
            }
        }
    }

    private static void PrintObject(GameObject pObject)
    {
        string lText = TextOf(pObject);
        string lActive = pObject.activeSelf && !pObject.activeInHierarchy ? "True (parent hidden)" : pObject.activeSelf.ToString();
        // What a player would see of it: its turn, how faded it is, and whether its joints still hold.
        SpriteRenderer lSprite = pObject.GetComponent<SpriteRenderer>();
        Graphic lGraphic = pObject.GetComponent<Graphic>();
        Joint2D[] lJoints = pObject.GetComponents<Joint2D>();
        CanvasGroup lGroup = pObject.GetComponent<CanvasGroup>();
        string lAlpha = lSprite != null ? $", alpha {Fmt(lSprite.color.a)}" : lGraphic != null ? $", alpha {Fmt(lGraphic.color.a)}" : "";
        string lJoint = lJoints.Length > 0 ? ", joints " + string.Join(" ", lJoints.Select(j => j.enabled ? "on" : "off")) : "";
        string lGroupAlpha = lGroup != null ? $", group alpha {Fmt(lGroup.alpha)}" : "";
        Console.WriteLine($"{pObject.name}: position {Fmt(pObject.transform.position)}, rotation {Fmt(pObject.transform.eulerAngles.z)}, active {lActive}{lAlpha}{lGroupAlpha}{lJoint}" + (lText != null ? $", text \"{lText}\"" : ""));
    }

    /// <summary>
    /// Particle effects (and what they hold) are left out of the change report.
    /// </summary>
    private static bool IsNoise(GameObject pObject)
    {
        for (Transform lTransform = pObject.transform; lTransform != null; lTransform = lTransform.parent)
        {
            if (lTransform.GetComponent<ParticleSystem>() != null)
            {
                return true;
            }
        }

        return false;
    }

    private static Dictionary<GameObject, Snap> Snapshot()
    {
        Dictionary<GameObject, Snap> lSnaps = new Dictionary<GameObject, Snap>();

        foreach (GameObject lObject in Engine.SceneObjects)
        {
            Transform lParent = lObject.transform.parent;
            lSnaps[lObject] = new Snap { name = lObject.name, parent = lParent != null ? lParent.gameObject : null, active = lObject.activeSelf, text = TextOf(lObject), noise = IsNoise(lObject) };
        }

        return lSnaps;
    }

    /// <summary>
    /// Prints a new scene, or else the objects shown, hidden, retexted, created and destroyed since
    /// the snapshot (only the top object of a created or destroyed hierarchy, repeats counted).
    /// </summary>
    private static void PrintChanges(Dictionary<GameObject, Snap> pBefore, string pScene, ViewManager pManager)
    {
        ViewManager lManager = FindComponent<ViewManager>();

        if (SceneManager.GetActiveScene().name != pScene || !ReferenceEquals(lManager, pManager))
        {
            // Its Starts (the views hiding) run on the next frame, with the next command.
            Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            s_SceneFrame = Engine.FrameCount;
            return;
        }

        List<string> lCreated = new List<string>();
        List<string> lDestroyed = new List<string>();
        HashSet<GameObject> lAlive = new HashSet<GameObject>(Engine.SceneObjects.Where(pObject => pObject != null));

        foreach (GameObject lObject in lAlive)
        {
            string lText = TextOf(lObject);

            if (!pBefore.TryGetValue(lObject, out Snap lSnap))
            {
                Transform lParent = lObject.transform.parent;

                if (!IsNoise(lObject) && (lParent == null || pBefore.ContainsKey(lParent.gameObject)))
                {
                    lCreated.Add(lObject.name);
                }
            }
            else if (!lSnap.noise)
            {
                if (lSnap.active != lObject.activeSelf)
                {
                    Console.WriteLine((lObject.activeSelf ? "shown: " : "hidden: ") + lObject.name);
                }

                if (lText != lSnap.text)
                {
                    Console.WriteLine($"text {lObject.name}: {Line(lSnap.text)} -> {Line(lText)}");
                }
            }
        }

        foreach (KeyValuePair<GameObject, Snap> lPair in pBefore)
        {
            if (!lAlive.Contains(lPair.Key) && !lPair.Value.noise && (lPair.Value.parent is null || lAlive.Contains(lPair.Value.parent)))
            {
                lDestroyed.Add(lPair.Value.name);
            }
        }

        PrintCounted("created: ", lCreated);
        PrintCounted("destroyed: ", lDestroyed);

        if (s_SceneFrame >= 0 && Engine.FrameCount > s_SceneFrame)
        {
            // The new scene's first frame has shown its starting view.
            Console.WriteLine("view: " + CurrentViews());
            s_SceneFrame = -1;
        }
    }

    private static void PrintCounted(string pPrefix, List<string> pNames)
    {
        foreach (IGrouping<string, string> lGroup in pNames.GroupBy(pName => pName))
        {
            Console.WriteLine(pPrefix + lGroup.Key + (lGroup.Count() > 1 ? " x" + lGroup.Count() : ""));
        }
    }

    private static string Line(string pText)
    {
        return pText == null ? "(none)" : pText.Replace("\n", "\\n");
    }

    #endregion
}
