/*
 * A singleton whose init, clear and score-report methods have empty bodies, so calling them has no
 * effect.
 */
using UnityEngine;

public class LeaderboardManager : Singleton<LeaderboardManager>
{
    public void Init()
    {
    }

    public void Clear()
    {
    }

    void HandleScoreReported(bool success)
    {
    }
}
