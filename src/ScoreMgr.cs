/*
 * Holds the current and best score as a singleton; setting Score broadcasts the change, while
 * BestScore is persisted locally, announced as a task value change, and reloaded by Init.
 */
using UnityEngine;

public class ScoreMgr : Singleton<ScoreMgr>
{

    private int m_score = 0;
    public int Score
    {
        get
        {
            return m_score;
        }
        set
        {
            // The message carries the delta and then the new total, e.g. going from 40 to 55 sends
            // 15 and 55.
            int changeValue = value - m_score;
            m_score = value;
            Send.SendMsg(SendType.ScoreChange, changeValue, m_score);
        }
    }

    private int m_bestScore = 0;
    public int BestScore
    {
        get
        {
            return m_bestScore;
        }
        set
        {
            m_bestScore = value;
            LocalSave.SetInt(TaskType.BestScore, value);
            Send.SendMsg(SendType.TaskValueChange, TaskType.BestScore);
        }
    }

    public void Init()
    {
        m_bestScore = LocalSave.GetInt(TaskType.BestScore, 0);
    }

    public void Clear()
    {
    }
}
