using System;
using System.Globalization;

/// <summary>
/// Player grade (level) and experience. Each sale adds its earnings as experience (x2 while the
/// Exp bonus runs); when it reaches the grade's need the level button opens a reward, and
/// GradeUpClick raises the grade and starts experience again from 0.
/// </summary>
public class GradeMgr : Singleton<GradeMgr>
{
    const string CUR_GRADE = "CUR_GRADE";
    const string CUR_EXP = "CUR_EXP";
    /// <summary>
    /// Experience from grade 1 to 2; each grade needs EXP_MUL times the one before (200, 240, 288...).
    /// </summary>
    const double BASE_EXP = 200;
    const double EXP_MUL = 1.2;
    /// <summary>
    /// A level-up pays as much as this many sword sales in the current world (x3 with the ad).
    /// </summary>
    const float REWARD_SALES = 10f;

    int m_curGrade = 1;
    /// <summary>
    /// Every set saves and sends GradeChange(old grade, new grade).
    /// </summary>
    public int CurGrade
    {
        get { return m_curGrade; }
        set
        {
            int oldGrade = m_curGrade;
            m_curGrade = value;
            LocalSave.SetInt(CUR_GRADE, value);
            Send.SendMsg(SendType.GradeChange, oldGrade, value);
        }
    }

    double curExp;
    BigNumber levelReward = new BigNumber();

    public void Init()
    {
        m_curGrade = LocalSave.GetInt(CUR_GRADE, 1);
        curExp = double.Parse(LocalSave.GetString(CUR_EXP, "0"), CultureInfo.InvariantCulture);
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    void InitMsg()
    {
        Send.RegisterMsg(SendType.AddExp, OnAddExp);
        Send.RegisterMsg(SendType.OpenLevelCollect, OnOpenLevelCollect);
        Send.RegisterMsg(SendType.CollectLevelUp, OnCollectLevelUp);
        Send.RegisterMsg(SendType.GradeUpClick, OnGradeUpClick);
    }

    void ClearMsg()
    {
        Send.UnregisterMsg(SendType.AddExp, OnAddExp);
        Send.UnregisterMsg(SendType.OpenLevelCollect, OnOpenLevelCollect);
        Send.UnregisterMsg(SendType.CollectLevelUp, OnCollectLevelUp);
        Send.UnregisterMsg(SendType.GradeUpClick, OnGradeUpClick);
    }

    /// <summary>
    /// CanGradeUp is sent once, when the experience first reaches the need.
    /// </summary>
    void OnAddExp(object[] _objs)
    {
        bool couldGradeUp = CanGradeUp();
        curExp += ((BigNumber)_objs[0]).Value * BonusMgr.Instance.GetGlobalValue(BonusType.Exp);
        SaveExp();
        Send.SendMsg(SendType.ExpChange);
        if (!couldGradeUp && CanGradeUp())
        {
            Send.SendMsg(SendType.CanGradeUp);
        }
    }

    void OnOpenLevelCollect(object[] _objs)
    {
        if (!CanGradeUp())
            return;

        int worldID = WorldMgr.Instance.CurWorldID;
        levelReward = StageMgr.Instance.GetBaseEarn(worldID).Times(ToolMgr.Pow(1000, worldID) * REWARD_SALES);
        BaseWindowWrapper<CollectWindow>.Instance.SetData(CollectType.LevelUp, levelReward);
        WindowMgr.Instance.OpenWindow<CollectWindow>();
    }

    /// <summary>
    /// Payload [0] is the int multiplier: 1 on close, 3 after the ad.
    /// </summary>
    void OnCollectLevelUp(object[] _objs)
    {
        CurrencyMgr.Instance.AddGold(new BigNumber(levelReward).Times((int)_objs[0]));
    }

    void OnGradeUpClick(object[] _objs)
    {
        if (!CanGradeUp())
            return;

        curExp = 0;
        SaveExp();
        CurGrade = m_curGrade + 1;
        SettingsMgr.Instance.PlaySound(SoundType.GradeUp);
    }

    public bool CanGradeUp()
    {
        return curExp >= GetNeedExp();
    }

    /// <summary>
    /// Experience toward the next grade, 0 to 1.
    /// </summary>
    public float GradeProgress()
    {
        return (float)Math.Min(1.0, curExp / GetNeedExp());
    }

    double GetNeedExp()
    {
        return BASE_EXP * Math.Pow(EXP_MUL, m_curGrade - 1);
    }

    void SaveExp()
    {
        LocalSave.SetString(CUR_EXP, curExp.ToString("R", CultureInfo.InvariantCulture));
    }
}
