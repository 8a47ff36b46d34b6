using System;
using System.Globalization;
using System.IO;
using Managers;
using UnityEngine;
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

    public void Dispose()
    {
        Engine.Reset();

        if (Directory.Exists(_DataDir))
        {
            Directory.Delete(_DataDir, true);
        }
    }
}
