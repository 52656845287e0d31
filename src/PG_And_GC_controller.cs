/*
 * Picks a leaderboard id for GameController's current mode at Start and keeps it in currentTable.
 * ReportScore and GetTodayFromGC_or_PG_async both return without a call when it is null.
 * GetTodayFromGC_or_PG_async loads that board's scores and, when the callback runs, writes the
 * day's best as text into GameController's BestScoreForTodayText.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// On the GameController object: the current mode's leaderboard, the score reported at game over,
/// and today's best.
/// </summary>
public class PG_And_GC_controller : MonoBehaviour
{
    private GameController gameController;
    private string currentTable;

    void Awake()
    {
        gameController = GetComponent<GameController>();
    }

    void Start()
    {
        setCurrentTable();
    }

    /// <summary>
    /// Mode 6 has no leaderboard, and then nothing is reported.
    /// </summary>
    public void setCurrentTable()
    {
        // Only modes 0 to 5 have a table. currentTable reflects the mode at the last call, so a
        // mode change needs another call.
        switch (gameController.currentGameMode)
        {
            case 0: currentTable = GPGSIds.leaderboard_original_score; break;
            case 1: currentTable = GPGSIds.leaderboard_modern_score; break;
            case 2: currentTable = GPGSIds.leaderboard_merry_christmas_score; break;
            case 3: currentTable = GPGSIds.leaderboard_double_score; break;
            case 4: currentTable = GPGSIds.leaderboard_match_2_score; break;
            case 5: currentTable = GPGSIds.leaderboard_expert_score; break;
            default: currentTable = null; break;
        }
    }

    public void ReportScore(int score)
    {
        if (currentTable != null)
        {
            Social.ReportScore(score, currentTable, success => Debug.Log("score reported: " + success));
        }
    }

    public void GetTodayFromGC_or_PG_async()
    {
        if (currentTable == null)
        {
            return;
        }
        Social.LoadScores(currentTable, scores =>
        {
            long best = 0;
            foreach (IScore score in scores)
            {
                // Keeps the highest value among scores dated today. With 40 today and 55 yesterday
                // it shows 40, and it shows 0 when no score is from today.
                if (score.date.Date == DateTime.Today && score.value > best)
                {
                    best = score.value;
                }
            }
            gameController.BestScoreForTodayText.text = best.ToString();
        });
    }
}
