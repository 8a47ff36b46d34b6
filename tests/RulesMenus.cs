/*
 * Loads the TitleCard and walks its menus with Do, reading which View objects are active through
 * ShownViews. The back test mixes direct ViewManager calls with button clicks, because the calls
 * reach cases the buttons cannot. The leaderboard and language tests first write state, either
 * users with scores or a language choice. They then load the scene again, so the checks see what a
 * fresh scene builds from that state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The TitleCard's menu rules: the views' back history, the leaderboard's rows when there are
/// more users than rows, and texts that show the current language whenever they appear.
/// </summary>
public class RulesMenus : GameTest
{
    #region Helpers

    private static string[] ShownViews()
    {
        // The names come out in the order of Engine.SceneObjects, which only matters when several
        // views are shown at once.
        return Engine.SceneObjects.Where(pObject => pObject.activeInHierarchy && pObject.GetComponent<View>() != null).Select(pObject => pObject.name).ToArray();
    }

    #endregion

    #region Views

    [Fact]
    public void BackReturnsThroughTheHistoryAndStopsWhenItIsEmpty()
    {
        Load("TitleCard");
        // With no history yet, ShowLast changes nothing. Showing the pause view on the TitleCard
        // also leaves only the log-in menu shown.
        ViewManager.ShowLast();
        ViewManager.Show<PauseMenuView>();
        Assert.Equal(new[] { "LogInMenu" }, ShownViews());

        Do("type UsernameField ann", "click Login", "click Settings");
        ViewManager.Show<CreditsMenuView>();
        Assert.Equal(new[] { "CreditsMenuView" }, ShownViews());

        Do("click CreditsBack");
        Assert.Equal(new[] { "SettingsMenuView" }, ShownViews());
        Do("click SettingsBack");
        Assert.Equal(new[] { "MainMenuView" }, ShownViews());

        // Two ShowLast calls go back from the main menu to the log-in menu and then stop, since
        // the history is empty.
        ViewManager.ShowLast();
        ViewManager.ShowLast();
        Assert.Equal(new[] { "LogInMenu" }, ShownViews());
    }

    #endregion

    #region Leaderboard

    [Fact]
    public void LeaderboardShowsOnlyTheBestFive()
    {
        // Six users score 100 to 600, one each.
        for (int i = 1; i <= 6; i++)
        {
            UserManager.Login("user" + i);
            UserManager.SetLevelRecords(0, 1f, 0, i * 100, Vector3.zero, new List<bool>(), new List<bool>());
        }

        Load("TitleCard");
        Do("type UsernameField user1", "click Login", "click Leaderboard");

        for (int i = 1; i <= 5; i++)
        {
            Assert.True(Any("LeaderboardRow" + i).activeSelf);
            // Row i shows user (7 − i) with (7 − i) × 100. Row 1 is "1.user6 : 600" and row 5 is
            // "5.user2 : 200", so user1, the lowest, is left out.
            Assert.Equal(i + ".user" + (7 - i) + " : " + (7 - i) * 100, TextOf("LeaderboardRow" + i));
        }
    }

    #endregion

    #region Language

    [Fact]
    public void TextsShownLaterOrInANewSceneUseTheCurrentLanguage()
    {
        Load("TitleCard");
        Do("click Login", "click Settings", "click Language");

        Load("TitleCard");
        // The reloaded scene registers 5 texts, and each shows French without the button being
        // pressed again.
        Assert.Equal(5, LocalizationManager.texts.Count);
        Assert.Equal("Jouer", TextOf("Play"));
        Assert.Equal("Paramètres", TextOf("SettingsTitle"));
    }

    #endregion
}
