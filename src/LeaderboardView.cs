/*
 * Leaderboard screen whose return button goes back to the last view in the ViewManager history.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardView : View
{
    [SerializeField]
    private Button _ReturnButton = default;

    public override void Initialize()
    {
        _ReturnButton.onClick.AddListener(() => { ViewManager.ShowLast(); });
    }
}
