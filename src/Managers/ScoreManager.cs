using UnityEngine;

/// <summary>
/// Turns a level run into points: up to MAX_TIME_POINTS for the time left and up to
/// MAX_COIN_POINTS for the share of coins taken.
/// </summary>
public static class ScoreManager
{
    #region Constants

    public const int MAX_TIME_POINTS = 1000;
    public const int MAX_COIN_POINTS = 1000;

    #endregion

    #region Public Methods

    /// <summary>
    /// E.g. 180 s of 999 with 3 coins of 6 gives 820 + 500 = 1320. Never negative; a zero
    /// pMaxTime or pTotalCoins gives no points for that part.
    /// </summary>
    public static int GetScore(float pTime, float pMaxTime, int pCoins, int pTotalCoins)
    {
        float lTimeRatio = pMaxTime > 0 ? Mathf.Clamp01(1f - pTime / pMaxTime) : 0f;
        float lCoinRatio = pTotalCoins > 0 ? Mathf.Clamp01((float)pCoins / pTotalCoins) : 0f;
        return Mathf.RoundToInt(lTimeRatio * MAX_TIME_POINTS + lCoinRatio * MAX_COIN_POINTS);
    }

    #endregion
}
