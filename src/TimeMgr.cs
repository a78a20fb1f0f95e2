/*
 * Keeps play-time facts in local storage and turns them into broadcast messages about offline time
 * and daily refresh. Init loads saved values, then listens for focus changes and a timer tick.
 * Losing focus stores a quit timestamp; regaining it measures the seconds since then and
 * broadcasts RefreshOfflineTime. A one-minute timer, focus-on and StartBattle all run the day
 * check, which sends RefreshDaily once per new calendar day and SkipDaily otherwise. The stored
 * properties write to storage in their setters, while InitData fills some backing fields directly
 * so that loading does not write them back.
 */
using System;
using System.Timers;
using UnityEngine;

public class TimeMgr : Singleton<TimeMgr>
{
    Timer checkTimer = new Timer();

    #region OpenTime
    private const string OPEN_TIME_KEY = "OpenTimeKey";
    private long m_openTime;
    public long OpenTime
    {
        get
        {
            return m_openTime;
        }
        set
        {
            this.m_openTime = value;
            LocalSave.SetString(OPEN_TIME_KEY, value.ToString());
        }
    }
    #endregion

    #region 新手用户逻辑
    /// <summary>
    /// 标记新手状态
    /// </summary>
    private const string Is_FIRST_OPEN = "IS_FIRSET_OPEN_1.3.2";
    private bool m_isFirstOpen;
    public bool IsFirstOpen
    {
        get
        {
            return m_isFirstOpen;
        }
        set
        {
            this.m_isFirstOpen = value;
            LocalSave.SetBool(Is_FIRST_OPEN, value);
        }
    }
    //标记登录时间
    private const string NEW_USER_LOGIN_DATA = "New_User_Login_Data";
    private string m_loginData;
    public string LoginData
    {
        get
        {
            return m_loginData;
        }
        set
        {
            this.m_loginData = value;
            LocalSave.SetString(NEW_USER_LOGIN_DATA, this.m_loginData);
        }
    }


    #endregion
    #region 退出时间
    private const string QUIT_GAME_RECORD = "QUIT_GAME_RECORD";
    private long m_quitRecord;
    public long QuitRecord
    {
        get
        {
            return m_quitRecord;
        }
        set
        {
            this.m_quitRecord = value;
            LocalSave.SetString(QUIT_GAME_RECORD, m_quitRecord.ToString());
        }
    }
    #endregion

    #region 每日刷新
    private const string LAST_DATE_TIME = "LAST_DATE_TIME";
    private DateTime m_lastDateTime;
    public DateTime LastDateTime
    {
        get
        {
            return m_lastDateTime;
        }
        set
        {
            this.m_lastDateTime = value;
            LocalSave.SetString(LAST_DATE_TIME, value.ToString());
        }
    }
    bool isFocusOut;
    /// <summary>
    /// Seconds between the stored quit timestamp and the latest login or focus return; this is the
    /// value that RefreshOfflineTime carries.
    /// </summary>
    long m_quitTime;
    long m_LogInTime;
    #endregion

    /// <summary>
    /// Whole days since the last daily refresh, reset to 0 once RefreshDaily is sent.
    /// </summary>
    public int dayInterval;

    public void Init()
    {
        InitData();
        Send.RegisterMsg(SendType.FocusOut, OnFocusOut);
        Send.RegisterMsg(SendType.FocusOn, OnFocusOn);
        Send.RegisterMsg(SendType.TimeUpdate, OnTimeUpdate);
    }

    public void Clear()
    {
        Send.UnregisterMsg(SendType.FocusOut, OnFocusOut);
        Send.UnregisterMsg(SendType.FocusOn, OnFocusOn);
        Send.UnregisterMsg(SendType.TimeUpdate, OnTimeUpdate);
    }

    public void StartBattle()
    {
        CheckDayInterval();
        Send.SendMsg(SendType.RefreshOfflineTime, m_quitTime);
    }
    void OnFocusOn(object[] _objs)
    {
        CheckDayInterval();
        if (isFocusOut)
        {
            m_LogInTime = GetTimeStamp(true);
            // Both stamps are in seconds, so two minutes without focus gives 120.
            m_quitTime = m_LogInTime - QuitRecord;
            isFocusOut = false;
            Send.SendMsg(SendType.RefreshOfflineTime, m_quitTime);
        }
    }

    void OnFocusOut(object[] _objs)
    {
        QuitRecord = GetTimeStamp();
        isFocusOut = true;
    }


    public long GetTimeStamp(bool inSeconds = true)
    {
        // Unix time, measured from the Unix epoch in UTC and rounded to whole seconds or
        // milliseconds.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret;
        if (inSeconds)
            ret = Convert.ToInt64(ts.TotalSeconds);
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }

    public string GetTimeDesc()
    {
        return DateTime.Now.ToString();
    }

    void InitData()
    {
        InitTimer();
        OpenTime = GetTimeStamp();
        m_LogInTime = GetTimeStamp();

        // With no saved date, the default is yesterday, so a first launch finds one day passed and
        // triggers RefreshDaily.
        m_lastDateTime = Convert.ToDateTime(LocalSave.GetString(LAST_DATE_TIME, DateTime.Now.Date.AddDays(-1).ToString()));
        // With no saved quit record, the default is now, which makes the first offline time 0.
        m_quitRecord = long.Parse(LocalSave.GetString(QUIT_GAME_RECORD, GetTimeStamp().ToString()));

        m_quitTime = m_LogInTime - m_quitRecord;
        IsFirstOpen = LocalSave.GetBool(Is_FIRST_OPEN, true);
        m_loginData = LocalSave.GetString(NEW_USER_LOGIN_DATA, "Old_User");
        // A player past grade 1 counts as not new, even if the stored flag is still true.
        if (Singleton<GradeMgr>.Instance.CurGrade > 1) { IsFirstOpen = false; }
        if (IsFirstOpen)
        {
            // Only the first open stores today's date; other players keep the Old_User default
            // unless a date was saved before.
            LoginData = DateTime.Now.ToString("yyyy-MM-dd");
            IsFirstOpen = false;

        }
    }

    public long GetOffTime()
    {
        return m_quitTime;
    }

    void InitTimer()
    {
        checkTimer.Interval = 60 * 1000;
        checkTimer.Enabled = true;
        checkTimer.Elapsed += new ElapsedEventHandler(CheckUpdatetimer_Elapsed);
        checkTimer.AutoReset = true;
    }

    public string GetNextDayInterval()
    {
        TimeSpan ts1;
        var dateNow = DateTime.Now.Date;
        // Today's midnight minus the same moment one day earlier gives the time left until the
        // next midnight: at 18:30:00 the result is 05:30:00.
        ts1 = dateNow.Subtract(DateTime.Now.AddDays(-1));
        return ts1.Hours.ToString("00") + ":" + ts1.Minutes.ToString("00") + ":" + ts1.Seconds.ToString("00");

    }

    void CheckUpdatetimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        // The timer fires on a pool thread; the send is queued and the check runs on the main thread.
        Send.SendMsg(SendType.TimeUpdate);
    }

    void OnTimeUpdate(object[] _objs)
    {
        CheckDayInterval();
    }

    void CheckDayInterval()
    {
        // Counts calendar days and ignores the time of day: a last refresh three days ago gives 3,
        // yet only one RefreshDaily is sent before the date moves to today.
        dayInterval = DateTime.Now.Date.Subtract(LastDateTime).Days;
        if (dayInterval >= 1)
        {
            Send.SendMsg(SendType.RefreshDaily);
            LastDateTime = DateTime.Now.Date;
            dayInterval = 0;
            return;
        }
        Send.SendMsg(SendType.SkipDaily);
    }
}
