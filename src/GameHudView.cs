using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-level HUD: the coin count and the pause button.
/// </summary>
public class GameHudView : View
{
    #region Variables

    [SerializeField]
    private Text _CoinsText = default;
    [SerializeField]
    private Button _PauseButton = default;

    public static GameHudView Instance;

    private int _Coins;

    #endregion

    #region MonoBehaviour Methods

    private void Awake()
    {
        // Each new HUD overwrites the static, so it always points to the latest one.
        Instance = this;
    }

    #endregion

    #region View Methods

    public override void Initialize()
    {
        _CoinsText.text = _Coins.ToString();
        _PauseButton.onClick.AddListener(ON_Pause);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Adds pAmount to the coin count, negative to take back, and shows the new count.
    /// </summary>
    public void UpdateText(int pAmount)
    {
        _Coins += pAmount;
        _CoinsText.text = _Coins.ToString();
    }

    #endregion

    #region Listeners

    /// <summary>
    /// PauseMenuView's Start stops time only on the first pause, so every pause stops it here.
    /// </summary>
    private void ON_Pause()
    {
        ViewManager.Show<PauseMenuView>();
        Time.timeScale = 0;
    }

    #endregion
}
