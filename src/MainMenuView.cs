/*
 * Main menu that maps each button to ViewManager.Show for another view: level select, leaderboard,
 * settings, credits, and the login screen to disconnect. Each Show pushes this menu onto the
 * history, so ShowLast from those screens comes back here.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuView : View
{
    [SerializeField]
    private Button _PlayButton = default;
    [SerializeField]
    private Button _LeaderboardButton = default;
    [SerializeField]
    private Button _SettingsButton = default;
    [SerializeField]
    private Button _DisconnectButton = default;
    [SerializeField]
    private Button _CreditsButton = default;

    public override void Initialize()
    {
        _PlayButton.onClick.AddListener(() => { ViewManager.Show<LevelSelectView>(); });
        _LeaderboardButton.onClick.AddListener(() => { ViewManager.Show<LeaderboardView>(); });
        _SettingsButton.onClick.AddListener(() => { ViewManager.Show<SettingsMenuView>(); });
        _CreditsButton.onClick.AddListener(() => { ViewManager.Show<CreditsMenuView>(); });
        _DisconnectButton.onClick.AddListener(() => { ViewManager.Show<LogInMenu>(); });
    }
}
