/*
 * Tracks one tutorial step and saves its state in LocalSave under keys suffixed with the step's
 * TeachIndex. A step first accumulates time while the stage level meets the step's level,
 * announces RefreshTeach once the required time is reached, and only then accepts progress counts
 * through SetTeachValue. Completion is saved, reported to analytics and broadcast as
 * TeachComplete, and it first completes every unfinished earlier step through the lastTeach chain.
 */
using UnityEngine;

/// <summary>
/// 教学单位
/// </summary>
public class TeachInfo
{
    #region 属性
    /// <summary>
    /// 当前教学状态
    /// </summary>
    public TeachState CurTeachState { get; set; }

    /// <summary>
    /// 引用的教学
    /// </summary>
    public RefTeach CurRefTeach { get; private set; }

    /// <summary>
    /// 上个教学
    /// </summary>
    private TeachInfo lastTeach;

    /// <summary>
    /// 所在阶段信息
    /// </summary>
    public BottomDataInfo StageData { get; private set; }

    /// <summary>
    /// 需要的教学时间
    /// </summary>
    private readonly float teach_Time;
    #endregion

    #region 数据保存
    private const string TEACH_COMPLETE = "Teach_Complete";
    private const string TEACH_VALUE = "Teach_value";
    /// <summary>
    /// The three keys are combined with TeachIndex by GetSaveKey, so each step stores its own
    /// values.
    /// </summary>
    private const string TEACH_TIME = "TEACH_TIME";

    private float m_curTime;
    /// <summary>
    /// 当前教学时间
    /// </summary>
    public float CurTime
    {
        get { return m_curTime; }
        set
        {
            m_curTime = value;
            // Every assignment writes to LocalSave, including the per-frame increments from
            // Update.
            LocalSave.SetFloat(GetSaveKey(TEACH_TIME), value);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_refTeach"></param>
    public TeachInfo(RefTeach _refTeach, TeachInfo _lastTeach, BottomDataInfo _stageInfo)
    {
        StageData = _stageInfo;
        lastTeach = _lastTeach;
        CurRefTeach = _refTeach;
        teach_Time = CurRefTeach.Time;

        // The saved time is read into the field directly, which skips the setter and the write it
        // would cause.
        m_curTime = LocalSave.GetFloat(GetSaveKey(TEACH_TIME), 0);
        Refresh();
    }

    /// <summary>
    /// 数值刷新
    /// </summary>
    public void Refresh()
    {
        CurTeachState = (LocalSave.GetBool(GetSaveKey(TEACH_COMPLETE), false) ? TeachState.Complete : TeachState.Doing);
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // Time counts only while stage data exists, the level is reached and the target time is
        // not yet met, so it stops at the first frame at or past teach_Time.
        if (StageData == null || !IsEnoughLevel()||IsEnoughTime())
            return;

        CurTime += Time.deltaTime;
        // With Time 5 and a saved time of 4.99, a 0.02 step gives 5.01 and sends RefreshTeach;
        // next frame IsEnoughTime stops further updates, so the message goes out once.
        if(CurTime >= teach_Time)
        {
            Send.SendMsg(SendType.RefreshTeach, this);
        }
    }

    /// <summary>
    /// 得到保存的key
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private string GetSaveKey(string key)
    {
        // With TeachIndex 3, TEACH_COMPLETE becomes "Teach_Complete_3".
        return string.Format("{0}_{1}",key,CurRefTeach.TeachIndex);
    }

    /// <summary>
    /// 得到中间值
    /// </summary>
    /// <returns></returns>
    private int GetTeachValue()
    {
        return LocalSave.GetInt(GetSaveKey(TEACH_VALUE), 0);
    }

    /// <summary>
    /// 是否已经达到相应等级
    /// </summary>
    /// <returns></returns>
    public bool IsEnoughLevel()
    {
        return StageData.DataLevel >= CurRefTeach.Level;
    }

    /// <summary>
    /// 设置中间值
    /// </summary>
    /// <param name="count"></param>
    public void SetTeachValue(int count)
    {
        // Counts are ignored for a finished step or before the required time has passed.
        if (CurTeachState == TeachState.Complete || !IsEnoughTime())
            return;

        // Reaching Condition completes the step. The count itself is saved either way, and Refresh
        // then reloads the saved complete flag.
        if (CurTeachState == TeachState.Doing && count >= CurRefTeach.Condition)
        {
            CompleteTeach();
        }
        LocalSave.SetInt(GetSaveKey(TEACH_VALUE), count);
        Refresh();
    }

    /// <summary>
    /// 完成引导
    /// </summary>
    public void CompleteTeach()
    {
        // Completion runs backwards: each earlier step completes its own predecessor first, so the
        // whole chain ends up finished.
        if (lastTeach != null && !lastTeach.IsComplete())
        {
            lastTeach.CompleteTeach();
        }

        LocalSave.SetBool(GetSaveKey(TEACH_COMPLETE), true);
        CurTeachState = TeachState.Complete;
        Singleton<GameAnalytics>.Instance.Log_Event("teach_complete", CurRefTeach.TeachIndex,CurRefTeach.Des);
        Send.SendMsg(SendType.TeachComplete, this);
    }

    /// <summary>
    /// 是否已经完成
    /// </summary>
    /// <returns></returns>
    public bool IsComplete()
    {
        return CurTeachState == TeachState.Complete;
    }

    /// <summary>
    /// 判断是否可以显示
    /// </summary>
    /// <returns></returns>
    public bool IsCanShow()
    {
        bool isShow = IsEnoughLevel() && IsEnoughTime() && !IsComplete();
        // The check has a side effect: when this step can show but the previous one is unfinished,
        // the previous step and its chain are completed.
        if(isShow && !IsLastComplete())
        {
            // 上一级未完成，就完成
            lastTeach.CompleteTeach();
        }
        return isShow;
    }

    /// <summary>
    /// 是否已经达到时间
    /// </summary>
    /// <returns></returns>
    private bool IsEnoughTime()
    {
        return CurTime >= teach_Time;
    }

    /// <summary>
    /// 上一级是否已完成
    /// </summary>
    /// <returns></returns>
    public bool IsLastComplete()
    {
        if (lastTeach == null)
            return true;
        return lastTeach.IsComplete();
    }
    #endregion
}
