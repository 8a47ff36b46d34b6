/*
 * Win screen: Home loads the TitleCard scene by name, and Replay reloads the active scene through
 * LevelManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Managers;

public class WinScreen : View
{
    [SerializeField]
    private Button _Home = default;
    [SerializeField]
    private Button _Replay = default;

    public override void Initialize()
    {
        _Home.onClick.AddListener(() => { SceneManager.LoadScene("TitleCard"); });
        _Replay.onClick.AddListener(() => { LevelManager.LoadLevel(SceneManager.GetActiveScene().name); });
    }
}
