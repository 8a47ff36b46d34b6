using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LooseScreen : View
{
    [SerializeField]
    private Button _Home = default;

    public override void Initialize()
    {
        // Goes straight to the title scene by name, with time running again as PauseMenuView's
        // Home does: a death stops time, and its coroutine ends with the level.
        _Home.onClick.AddListener(() => { SceneManager.LoadScene("TitleCard"); Time.timeScale = 1; });
    }
}
