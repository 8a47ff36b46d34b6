using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from the stand-in's reset, with the game's static state as at launch and
/// users kept in a fresh folder; it then plays the example's scenes with the host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string _DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", _DataDir);
        Engine.Reset();
        UserManager.Login("");
        Global.isLogged = 0;
        LevelManager.coinsCollected = 0;
        LevelManager.lastCheckpoint = Vector3.zero;
        LevelManager.collectibles.Clear();
        LevelManager.checkpoints.Clear();
        Collectible.coinsList.Clear();
        LocalizationManager.currentLanguage = Languages.English;
        Scenes.Register();
    }

    /// <summary>
    /// Loads a scene as the host starts one: at once, then its first frame runs the Starts.
    /// </summary>
    protected static void Load(string pScene)
    {
        Engine.LoadSceneNow(pScene);
        Engine.Step(1);
    }

    /// <summary>
    /// Runs one host command line, as a player types it.
    /// </summary>
    protected static void Do(params string[] pLines)
    {
        foreach (string lLine in pLines)
        {
            Program.Run(lLine.Split(' ', StringSplitOptions.RemoveEmptyEntries), lLine);
        }
    }

    protected static GameObject Find(string pName)
    {
        return GameObject.Find(pName);
    }

    /// <summary>
    /// The live scene object of that name, shown or hidden (Find sees only shown ones).
    /// </summary>
    protected static GameObject Any(string pName)
    {
        return Engine.SceneObjects.First(pObject => pObject.name == pName);
    }

    protected static bool Shown(string pName)
    {
        return Any(pName).activeInHierarchy;
    }

    protected static string TextOf(string pName)
    {
        return Any(pName).GetComponent<Text>().text;
    }

    /// <summary>
    /// A stored user's LevelOne record, as users.json holds it.
    /// </summary>
    protected static LevelStats LevelOneRecord(string pName)
    {
        return UserManager.GetStoredUsers().Find(pUser => pUser.username == pName).levelStats[0];
    }

    protected static Vector3 PlayerPos => Player.Instance.transform.position;

    protected static string Mode => Player.Instance.DoAction.Method.Name;

    /// <summary>
    /// Puts the player at x on the ground (or at y), as a tester's shortcut along the run.
    /// </summary>
    protected static void PutPlayer(float pX, float pY = 1.5f)
    {
        Player.Instance.transform.position = new Vector3(pX, pY, 0f);
    }

    /// <summary>
    /// Runs pAction in a fresh project folder, the current folder the editor's tools expect.
    /// </summary>
    protected void InProjectFolder(Action pAction)
    {
        string lFolder = Path.Combine(_DataDir, "project");
        string lPrevious = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(lFolder);
        Directory.SetCurrentDirectory(lFolder);

        try
        {
            pAction();
        }
        finally
        {
            Directory.SetCurrentDirectory(lPrevious);
        }
    }

    public void Dispose()
    {
        Engine.Reset();

        if (Directory.Exists(_DataDir))
        {
            Directory.Delete(_DataDir, true);
        }
    }
}
