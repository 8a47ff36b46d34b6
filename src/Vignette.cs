using BelveNo.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen vignette: radius and feather are written to its Image's material every frame, so
/// scripts only change the two fields.
/// </summary>
public class Vignette : Singleton<Vignette>
{
    #region Variables

    private const string RADIUS_PROPERTY = "_Radius";
    private const string FEATHER_PROPERTY = "_Feather";

    [SerializeField] private Image _Image;

    /// <summary>
    /// 1 is fully open, 0 fully closed.
    /// </summary>
    public float radius = 1f;
    public float feather = 0.7f;

    #endregion

    #region MonoBehaviour Methods

    private void Update()
    {
        _Image.material.SetFloat(RADIUS_PROPERTY, radius);
        _Image.material.SetFloat(FEATHER_PROPERTY, feather);
    }

    #endregion
}
