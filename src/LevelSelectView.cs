/*
 * Level picker: the two level buttons load LevelOne or LevelTwo through LevelManager, and the
 * return button goes back through the view history.
 */
using UnityEngine;
using UnityEngine.UI;
using Managers;

public class LevelSelectView : View
{
    [SerializeField]
    private Button _Level1Button = default;
    [SerializeField]
    private Button _Level2Button = default;
    [SerializeField]
    private Button _ReturnButton = default;
    public override void Initialize()
    {
        _ReturnButton.onClick.AddListener(() => { ViewManager.ShowLast(); });
        _Level1Button.onClick.AddListener(() => { OnButtonPressed("LevelOne"); });
        _Level2Button.onClick.AddListener(() => { OnButtonPressed("LevelTwo"); });
    }

    private void OnButtonPressed(string pScene)
    {
        // Setting Global.isLogged before loading makes LogInMenu start on the main menu when the
        // menus are initialised again.
        Global.isLogged = 1;
        LevelManager.LoadLevel(pScene);
    }
}
