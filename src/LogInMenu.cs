/*
 * Login screen that passes the typed username to UserManager.Login and switches to the main menu.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using BelveNo.Utils;

public class LogInMenu : View
{
    [SerializeField]
    private Button _LogInButton = default;
    [SerializeField]
    private TMP_InputField _UsernameInputField = default;
    [SerializeField]
    private View _MainMenuView = default;

    public override void Initialize()
    {
        // Once a level has been entered, the main menu becomes the starting view so login is
        // skipped; this works because ViewManager.Start initialises every view before showing
        // startingView.
        if(Global.isLogged > 0)
        {
            ViewManager.Instance.startingView = _MainMenuView;
        }

        // Listeners run in the order added, so the main menu is shown before the login call is
        // made.
        _LogInButton.onClick.AddListener(() => { ViewManager.Show<MainMenuView>(); });
        _LogInButton.onClick.AddListener(OnLoginButtonPressed);
    }

    private void OnLoginButtonPressed()
    {
        string inputFieldText = _UsernameInputField.text;

        Debug.Log(inputFieldText);
        UserManager.Login(inputFieldText);
    }
}
