/*
 * Decides when to show the rating window. Init loads the last prompt time and the prompt count
 * from local save. GradeChange messages pass _objs[1] to ShowRate, which does nothing once an
 * AlreadyRate message has marked the player as rated. Otherwise it opens the window for the first,
 * second or third prompt once the grade reaches 3, 40 or 80. OpenRate also needs the timestamp to
 * be at or past TimeMgr's OpenTime and at least 3600 after the last prompt, and then records the
 * prompt.
 */
using UnityEngine;
using DG.Tweening;

public class RateMgr : Singleton<RateMgr>
{
	#region 是否好评
	const string RATE_KEY = "HasRating";
    #endregion

    /// <summary>
    /// 上次好评时间
    /// </summary>
    long m_lastRateTime = 0;
    const string LAST_RATE_TIME_KEY = "LastRateTimeKey";
    long LastRateTime
    {
        get 
        {
            return m_lastRateTime; 
        }
        // Every assignment also saves the time, stored as a string.
        set
        {
            m_lastRateTime = value;
            LocalSave.SetString(LAST_RATE_TIME_KEY, value.ToString());
        }
    }

    int m_rateCount = 0;
    const string RATE_COUNT_KEY = "RateCountKey";
    public int RateCount 
    {
        get 
        {   
            return m_rateCount; 
        }
        // Every assignment also saves the count.
        set
        {
            m_rateCount = value;
            LocalSave.SetInt(RATE_COUNT_KEY, m_rateCount);
        }
    }

    public void Init()
    {
        // The time is stored as a string and parsed back to a long, with "0" when nothing is
        // saved.
        m_lastRateTime = long.Parse(LocalSave.GetString(LAST_RATE_TIME_KEY, "0"));
        m_rateCount = LocalSave.GetInt(RATE_COUNT_KEY, 0);
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.AlreadyRate, OnAlreadyRate);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.AlreadyRate, OnAlreadyRate);
    }

    private void OnAlreadyRate(object[] _objs)
    {
        SetRated();
    }

    private void OnGradeChange(object[] _objs)
    {
        ShowRate((int)_objs[1]);
    }

    /// <summary>
    /// 已经好评
    /// </summary>
    public void SetRated()
    {
        LocalSave.SetBool(RATE_KEY, true);
    }

    /// <summary>
    /// 显示好评
    /// </summary>
    public void ShowRate(int grade)
    {
        bool hasRate = LocalSave.GetBool(RATE_KEY, false);
        if (hasRate)
        {
            return;
        }
        // A count of 3 or more matches no case, so after three prompts the window never opens
        // again.
        switch (RateCount)
        {
            case 0:
                if (grade >= 3)
                {
                    OpenRate();
                }
                break;
            case 1:
                if (grade >= 40)
                {
                    OpenRate();
                }
                break;
            case 2:
                if (grade >= 80)
                {
                    OpenRate();
                }
                break;
        }
    }

    private bool IsAfterOpenTime()
    {
        return TimeMgr.Instance.GetTimeStamp(true) - TimeMgr.Instance.OpenTime >= 0;
    }

    private bool IsRateIntervalPassed()
    {
        // If the last prompt was at 10000 and the timestamp is now 12000, the gap of 2000 is under
        // 3600 and the prompt is blocked.
        return TimeMgr.Instance.GetTimeStamp(true) - LastRateTime >= 3600;
    }


    private void OpenRate()
    {
        if (!IsAfterOpenTime())
        {
            return;
        }
        if (!IsRateIntervalPassed())
        {
            return;
        };
        // The count and time are saved before the window opens, so a prompt counts as soon as it
        // is shown.
        RateCount++;
        LastRateTime = TimeMgr.Instance.GetTimeStamp(true);
        WindowMgr.Instance.OpenWindow<RateWindow>();
    }
}
