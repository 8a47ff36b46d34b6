using UnityEngine;
using UnityEngine.UI;

public class CreditsMenuView : View
{
    [SerializeField]
    private Button _BackButton = default;

    public override void Initialize()
    {
        // Back returns through the history to whichever view opened the credits.
        _BackButton.onClick.AddListener(() => { ViewManager.ShowLast(); });
    }
}
