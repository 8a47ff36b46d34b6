using BelveNo.Utils;
using UnityEngine;

/// <summary>
/// Moves its transform along cubic Bézier routes, one after the other, while the boss chase runs.
/// Each route is a Transform whose first four children are the control points.
/// </summary>
public class BezierFollow : Singleton<BezierFollow>
{
    #region Variables

    [SerializeField] private Transform[] _Routes;
    /// <summary>
    /// Routes travelled per second of scaled time, so slow motion slows the chase.
    /// </summary>
    [SerializeField] private float _Speed = 0.5f;

    private int _RouteIndex;
    private float _Ratio;
    private bool _IsStopped;

    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// Also called by BossManager when the player dies after the boss: back to the start of the
    /// first route, ready to run again.
    /// </summary>
    public void Start()
    {
        _RouteIndex = 0;
        _Ratio = 0f;
        _IsStopped = false;

        if (_Routes.Length > 0)
        {
            transform.position = GetPoint(_Routes[0], 0f);
        }
    }

    private void Update()
    {
        Managers.BossManager lBossManager = Managers.BossManager.Instance;

        if (_IsStopped || lBossManager == null || !lBossManager.ChaseStart || _RouteIndex >= _Routes.Length)
        {
            return;
        }

        _Ratio += _Speed * Time.deltaTime;

        while (_Ratio >= 1f && _RouteIndex < _Routes.Length - 1)
        {
            _Ratio -= 1f;
            _RouteIndex++;
        }

        // The end of the last route is where it stays.
        transform.position = GetPoint(_Routes[_RouteIndex], Mathf.Min(_Ratio, 1f));
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Stops where it is until Start is called again.
    /// </summary>
    public void StopEverything()
    {
        _IsStopped = true;
    }

    #endregion

    #region Private Methods

    private Vector3 GetPoint(Transform pRoute, float pT)
    {
        Vector3 lP0 = pRoute.GetChild(0).position;
        Vector3 lP1 = pRoute.GetChild(1).position;
        Vector3 lP2 = pRoute.GetChild(2).position;
        Vector3 lP3 = pRoute.GetChild(3).position;
        float lU = 1f - pT;

        return lU * lU * lU * lP0 + 3f * lU * lU * pT * lP1 + 3f * lU * pT * pT * lP2 + pT * pT * pT * lP3;
    }

    #endregion
}
