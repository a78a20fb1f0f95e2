/*
 * Tracks one doll skin's unlock state, level and experience, saving each under a key suffixed with
 * the SkinID. The first AddExp unlocks a locked skin. Once experience reaches Level × 2 the state
 * becomes CanUpgrade, and TryUpgrade spends that much experience to raise the level. Refresh must
 * follow each change so CurDollState stays in step.
 */
using System.Globalization;
using UnityEngine;

public class SkinInfo
{
    public RefSkin CurRefSkin { get; private set; }
    private int m_maxExp;
    private const int MAX_EXP = 4;
    private const int MUL_GROW_EXP = 2;
    public DollState CurDollState { get; private set; }
    private const string UNLOCK_KEY = "Doll_Unlock";

    private const string DOLL_LEVEL = "Doll_Level";
    private int m_level;

    public int Level
    {
        get { return m_level; }
        set
        {
            m_level = value;
            LocalSave.SetInt(DOLL_LEVEL + GetSaveKey(), value);
            MaxExpCalculation();
        }
    }
    private const string DOLL_CUR_EXP = "Doll_Cur_Exp";
    private int m_curExp;

    public int CurExp
    {
        get { return m_curExp; }
        set
        {
            m_curExp = value;
            LocalSave.SetInt(DOLL_CUR_EXP + GetSaveKey(), value);
        }
    }
    public SkinInfo(RefSkin _refSkin)
    {
        CurRefSkin = _refSkin;
        if (CurRefSkin == null)
        {
            return;
        }
        // A skin with no saved level starts at level 1, which needs 2 experience.
        m_level = LocalSave.GetInt(DOLL_LEVEL + GetSaveKey(), 1);
        m_curExp = LocalSave.GetInt(DOLL_CUR_EXP + GetSaveKey());
        MaxExpCalculation();
        Refresh();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
        CurDollState = LocalSave.GetBool(UNLOCK_KEY + GetSaveKey()) ? DollState.Unlock : DollState.Lock;
        if (CurDollState == DollState.Unlock && CurExp >= m_maxExp)
        {
            CurDollState = DollState.CanUpgrade;
        }
    }
    private string GetSaveKey()
    {
        return CurRefSkin.SkinID.ToString();
    }
    /// <summary>
    /// The need for the current level is Level × 2; level 1 needs 2 and level 3 needs 6.
    /// </summary>
    public void MaxExpCalculation()
    {
        //最大经验的计算
        m_maxExp =  Level * MUL_GROW_EXP;

        // Clamps only the field at the level's need and does not save it, so the stored value and
        // the bar can differ.
        if (m_curExp > m_maxExp)
        {
            m_curExp = m_maxExp;
        }
    }
    /// <summary>
    /// 获取进度
    /// </summary>
    public string GetProgress()
    {
        return string.Format("{0}/{1}", CurExp, m_maxExp);
    }
    /// <summary>
    /// 获取填充值
    /// </summary>
    public float GetFill()
    {
        // Fill ratio; for example, 1 of 2 gives 0.5. m_maxExp is at least 2 for any level of 1 or
        // more.
        return (float)CurExp / m_maxExp;
    }
    /// <summary>
    /// 获取属性
    /// </summary>
    public virtual string GetAttribute()
    {
        // Shown as a whole-number percentage; for example, DefaultValue 1 and Grow 0.1 at level 2
        // give 1.2, shown as "x120%".
        return "x" + (GetValue() * 100).ToString("0", CultureInfo.InvariantCulture) + "%";
    }
    /// <summary>
    /// 获取数值
    /// </summary>
    /// <returns></returns>
    public float GetValue()
    {
        return CurRefSkin.DefaultValue + CurRefSkin.Grow * Level;
    }
    /// <summary>
    /// 是否可以升级
    /// </summary>
    /// <returns></returns>
    public bool CanUpgrade()
    {
        return (CurExp >= m_maxExp);
    }
    public void AddExp()
    {
        CurExp++;
        //状态改变的时候，解锁
        if (CurDollState == DollState.Lock)
        {
            LocalSave.SetBool(UNLOCK_KEY + GetSaveKey(), true);
            Refresh();
            Singleton<GameAnalytics>.Instance.Log_Event("new_skin_unlock",CurRefSkin.SkinID,Singleton<GradeMgr>.Instance.CurGrade.ToString());
            Send.SendMsg(SendType.UnlockNewSkin);
        }
        else
        {
            Refresh();
        }

    }
    /// <summary>
    /// 尝试升级
    /// </summary>
    public void TryUpgrade()
    {
        if (!CanUpgrade())
        {
            return;
        }
        // Surplus experience carries over: 5 at level 2 (needing 4) leaves 1, and the Level setter
        // then raises the need to 6 and saves the new level.
        CurExp -= m_maxExp;
        Level++;
        Refresh();
        Send.SendMsg(SendType.SkinfoChange, this);
    }
}
