/*
 * Fills a fixed set of child Text rows with ranked lines from LeaderboardUtils.GetLeaderboard and
 * hides any rows beyond the returned entries. Rows are gathered in child order in Awake, and Start
 * shows the overall board; DisplayLeaderboard can be called again with a level index to show that
 * level's scores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelveNo.Utils;

public class LeaderboardContainer : Singleton<LeaderboardContainer>
{
    public const string COLON = " : ";
    public const string DOT = ".";

    private List<Text> _Texts = new List<Text>();

    protected override void Awake()
    {
        base.Awake();

        // Each direct child is expected to carry a Text; a child without one adds a null row.
        for(int i = 0; i < transform.childCount; i++)
        {
            _Texts.Add(transform.GetChild(i).GetComponent<Text>());
        }
    }

    private void Start()
    {
        DisplayLeaderboard();
    }

    public void DisplayLeaderboard(int pLevelIndex = -1)
    {
        List<UserData> leaderboard = LeaderboardUtils.GetLeaderboard(pLevelIndex);

        for(int i = 0; i < _Texts.Count; i++)
        {
            // Rows with no matching entry are hidden, and entries beyond the number of rows are
            // not shown.
            if(leaderboard.Count <= i)
            {
                _Texts[i].gameObject.SetActive(false);
                continue;
            }
            
            _Texts[i].gameObject.SetActive(true);
            _Texts[i].text = GetLine(i, pLevelIndex, leaderboard[i]);
        }
    }

    private string GetLine(int pIndex, int pLevelIndex, UserData pUserData)
    {
        // -1 selects totalScore, otherwise that level's score; the third row (pIndex 2) for user
        // Player1 with 300 reads "3.Player1 : 300".
        int score = pLevelIndex >= 0 ? pUserData.levelStats[pLevelIndex].score : pUserData.totalScore;
        return (pIndex + 1).ToString() + DOT + pUserData.username + COLON + score.ToString();
    }
}
