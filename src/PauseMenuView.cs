/*
 * Pause screen: time stops when the object first starts, Return shows the game HUD and restarts
 * time, and Home loads the TitleCard scene with time restored, since timeScale carries across
 * scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenuView : View
{
    [SerializeField]
    private Button _Return = default;
    [SerializeField]
    private Button _Home = default;

    /// <summary>
    /// Static handle set in Awake; the last pause menu to wake is the one held.
    /// </summary>
    public static PauseMenuView Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        // Start runs only on the first activation, so this stops time only the first time the view
        // is shown.
        Time.timeScale = 0;
    }

    public override void Initialize()
    {
        _Return.onClick.AddListener(ON_Return);
        _Home.onClick.AddListener(ON_Home);
    }

    private void ON_Return()
    {
        ViewManager.Show<GameHudView>();
        Time.timeScale = 1;
    }

    private void ON_Home()
    {
        SceneManager.LoadScene("TitleCard");
        Time.timeScale = 1;
    }
}
