/*
 * Settings screen whose back button returns to the previous view through the ViewManager history.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuView : View
{
    [SerializeField]
    private Button _BackButton = default;

    public override void Initialize()
    {
        _BackButton.onClick.AddListener(() => { ViewManager.ShowLast(); });
    }
}
