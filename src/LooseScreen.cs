using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LooseScreen : View
{
    [SerializeField]
    private Button _Home = default;

    public override void Initialize()
    {
        // Goes straight to the title scene by name.
        _Home.onClick.AddListener(() => { SceneManager.LoadScene("TitleCard"); });
    }
}
