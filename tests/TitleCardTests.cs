/*
 * Plays the log-in, the menu views, the leaderboard, the language toggle and level loading as a
 * user would, with Do's typed fields, clicks, touches and frame waits. State passes between scenes
 * through UserManager, so a later Load("TitleCard") sees the runs played before it. Each test
 * checks both the shown views and the stored user data.
 */
using System.Collections.Generic;
using Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs 1 to 5: the TitleCard menus, from the log-in to the level select.
/// </summary>
public class TitleCardTests : GameTest
{
    #region Jobs

    [Fact]
    public void Job01_LoginConnectsAndStoresTheUser_AnEmptyNameConnectsNobody()
    {
        Load("TitleCard");
        // Nothing is typed, so the log-in must connect nobody and store no user.
        Do("type UsernameField", "click Login");
        Assert.False(UserManager.IsUserConnected());
        Assert.Empty(UserManager.GetStoredUsers());

        Do("click Disconnect", "type UsernameField bob", "click Login");
        Assert.True(Shown("MainMenuView"));
        Assert.False(Shown("LogInMenu"));
        Assert.True(UserManager.IsUserConnected());
        Assert.Equal("bob", Assert.Single(UserManager.GetStoredUsers()).username);
    }

    [Fact]
    public void Job02_EachMenuButtonShowsItsView_AndBackReturnsToTheMainMenu()
    {
        Load("TitleCard");
        Do("type UsernameField bob", "click Login");
        // Each row lists the button, the view it opens and that view's back button.
        string[][] lButtons =
        {
            new[] { "Play", "LevelSelectView", "LevelSelectBack" },
            new[] { "Leaderboard", "LeaderboardView", "LeaderboardBack" },
            new[] { "Settings", "SettingsMenuView", "SettingsBack" },
            new[] { "Credits", "CreditsMenuView", "CreditsBack" },
        };

        foreach (string[] lButton in lButtons)
        {
            Do("click " + lButton[0]);
            Assert.True(Shown(lButton[1]), lButton[1]);
            Assert.False(Shown("MainMenuView"));
            Do("click " + lButton[2]);
            Assert.False(Shown(lButton[1]), lButton[1]);
            Assert.True(Shown("MainMenuView"));
        }

        Do("click Disconnect");
        Assert.True(Shown("LogInMenu"));
        Assert.False(Shown("MainMenuView"));
    }

    [Fact]
    public void Job03_LeaderboardRanksUsersBestFirst_AndHidesSpareRows()
    {
        // bob plays without reaching a checkpoint; ann reaches the first one and scores.
        Load("TitleCard");
        // bob waits 20 frames without moving and so scores 0.
        Do("type UsernameField bob", "click Login", "click Play", "click Level1", "frames 20");
        Load("TitleCard");
        // A touch at 400 is 200 to the right of the joystick centre, past the dead zone, so it
        // gives full right input for 70 frames. That carries ann to the first checkpoint and a
        // positive score.
        Do("click Disconnect", "type UsernameField ann", "click Login", "click Play", "click Level1", "frames 2", "touch 400 200", "frames 70");
        int lScore = UserManager.GetStoredUsers().Find(pUser => pUser.username == "ann").totalScore;
        Assert.True(lScore > 0);

        Load("TitleCard");
        Do("click Leaderboard", "frames 1");
        Assert.Equal("1.ann : " + lScore, TextOf("LeaderboardRow1"));
        // Only two users exist, so rows 3 to 5 must be hidden.
        Assert.Equal("2.bob : 0", TextOf("LeaderboardRow2"));
        Assert.True(Shown("LeaderboardRow2"));
        Assert.False(Shown("LeaderboardRow3"));
        Assert.False(Shown("LeaderboardRow5"));
    }

    [Fact]
    public void Job04_LanguageButtonSwitchesEveryLocalizedTextToFrenchAndBack()
    {
        Load("TitleCard");
        Do("type UsernameField bob", "click Login", "click Settings", "click Language");
        Assert.Equal("Paramètres", TextOf("SettingsTitle"));
        Assert.Equal("Langue : Français", TextOf("Language"));
        Assert.Equal("Jouer", TextOf("Play"));
        Assert.Equal("Fait par l'équipe", TextOf("CreditsText"));

        // A second click switches every text back to English.
        Do("click Language");
        Assert.Equal("Settings", TextOf("SettingsTitle"));
        Assert.Equal("Play", TextOf("Play"));
        Assert.Equal("Made by the team", TextOf("CreditsText"));
    }

    [Fact]
    public void Job05_LevelButtonsLoadTheLevel_WithTheUsersSavedCoinsAndCheckpoint()
    {
        Load("TitleCard");
        Do("type UsernameField bob", "click Login", "click Play", "click Level1", "frames 2");
        Assert.Equal("LevelOne", SceneManager.GetActiveScene().name);
        // bob's run reaches the checkpoint at 12 and picks up the SuperCoin, both of which the
        // reload then restores.
        Do("touch 400 200", "frames 70");

        Load("TitleCard");
        Do("click Play", "click Level1", "frames 2");
        Assert.Equal("LevelOne", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(12f, 1.5f, 0f), PlayerPos);
        Assert.False(Shown("SuperCoin"));
        Assert.True(Shown("Coin"));

        Load("TitleCard");
        Do("click Play", "click Level2", "frames 2");
        Assert.Equal("LevelTwo", SceneManager.GetActiveScene().name);
    }

    #endregion
}
