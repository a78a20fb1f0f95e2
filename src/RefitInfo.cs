/*
 * Holds one upgradeable refit for one world: its static row, its saved level and whether its
 * unlock bubble is still due. The level and bubble flag are written to LocalSave on every set.
 * Refresh derives Lock or Unlcok from the player's grade, and the cost, unlock level, attribute
 * and node count are all computed from the current level. TryUpgrade and Unlock charge gold, raise
 * the level, show UnlockWindow and broadcast RefitUIInfoChange.
 */
using UnityEngine;

public class RefitInfo
{
   public RefRefit refRefit;
    private const string SAVE_TIP_KEY = "Refit_Tip";
    //解锁的类型
    public RefitItemState itemState { get; set; }
    public int WorldID { get; set; }
    //升级组件的ID
    public int RefitIndex { get; set; }
    //是否需要出现气泡
    private bool m_isTip;
    /// <summary>
    /// The key holds only the world ID, so every refit in a world reads and writes one shared
    /// bubble flag.
    /// </summary>
    public bool IsTip
    {
        get
        {
            return m_isTip;
        }
        set
        {
            m_isTip = value;
            LocalSave.SetBool(SAVE_TIP_KEY + WorldID, value);
        }
    }
    private string saveKey;
    private const float STATION_COST_MUL = 1000;

    private int m_curLevel;
    public int CurLevel
    {
        get
        {
            return m_curLevel;
        }
        set
        {
            m_curLevel = value;
            LocalSave.SetInt(saveKey, value);
        }
    }
    public RefitInfo(RefRefit _refRefit, int _worldID,int _refitIndex)
    {
        refRefit = _refRefit;
        WorldID = _worldID;
        RefitIndex = _refitIndex;
        if (refRefit == null)
        {
            Debug.LogErrorFormat("RefRefit is null!");
            return;
        }
        // The level is saved under "Refit" + Des + world ID, so two rows with the same Des in one
        // world would share a level.
        saveKey = "Refit" + refRefit.Des + WorldID;
        m_curLevel = LocalSave.GetInt(saveKey);
        m_isTip = LocalSave.GetBool(SAVE_TIP_KEY + WorldID, true);
        Refresh();
    }
    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
        // A maxed item always counts as unlocked, whatever the grade.
        if (IsMax())
        {
            itemState = RefitItemState.Unlcok;
            return;
        }
        itemState = Singleton<GradeMgr>.Instance.CurGrade >= GetUnlockLevel() ? RefitItemState.Unlcok : RefitItemState.Lock;
    }
    public string GetIconDes()
    {
        return "Refit" + refRefit.RefitID;
    }
    /// <summary>
    /// 获取介绍
    /// </summary>
    /// <returns></returns>
    public string GetTitleDes()
    {
        return refRefit.Des ?? "";
    }
    public string GetAttributeDes()
    {
        string attr = "";
        switch (refRefit.RefitType)
        {
            case RefitType.Speed:
                // The multiplier is shown as a percentage; for example, AdditionNum 0.05 at level
                // 3 gives 0.15, shown as "+15%".
                attr = string.Format("{0} +{1}%", RefLanguage.GetValue("Speed"), (GetAttribute() * 100));
                break;
            case RefitType.Gold:
                attr = string.Format("{0} +{1}%", RefLanguage.GetValue("Gold"), (GetAttribute() * 100));
                break;
        }
        //没解锁的时候
        if (itemState == RefitItemState.Lock)
        {
            attr = "???";
        }
        return attr;
    }
    /// <summary>
    /// 判断是否需要气泡的提示
    /// </summary>
    public bool CanTip()
    {
        if (IsTip&&itemState == RefitItemState.Unlcok)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// 获取属性
    /// </summary>
    public float GetAttribute()
    {
        return refRefit.AdditionNum * CurLevel;
    }
    /// <summary>
    /// 获取升级的节点index
    /// </summary>
    public int GetViewCount()
    {
        // Level 0 shows no nodes and level 1 shows the first; each further ViewLevel levels add
        // one more. With ViewLevel 5, levels 1–5 give 1, levels 6–10 give 2, and level 11 gives 3.
        if (CurLevel <= 0)
            return 0;
        const int firstLevel = 1;
        return  firstLevel + (CurLevel - firstLevel) / refRefit.ViewLevel;
    }
    public bool IsMax()
    {
        return CurLevel >= refRefit.MaxLevel;
    }
    /// <summary>
    /// 获取解锁等级
    /// </summary>
    /// <returns></returns>
    public int GetUnlockLevel()
    {
        // Each level bought raises the next requirement by AddLevel; with UnlockLevel 3, AddLevel
        // 2 and CurLevel 4 in world 0, the required grade is 11.
        return refRefit.UnlockLevel + WorldID * WorldMgr.WORLD_LEVEL+GetAddUnlockLevel();
    }
    /// <summary>
    /// 获取增加的解锁等级
    /// </summary>
    private int GetAddUnlockLevel()
    {
        return refRefit.AddLevel * CurLevel;
    }
    /// <summary>
    /// 获取解锁升级的价格标签
    /// </summary>
    public string GetCostDes()
    {
        if (itemState == RefitItemState.Lock)
        {
            return string.Format("{0} {1}", RefLanguage.GetValue("Lv"), GetUnlockLevel());
        }
        return IsMax() ? RefLanguage.GetValue("Max") : "$"+GetCost().ToRoundString();
    }
    public BigNumber GetCost()
    {
        // Price = BasePrice × (CurLevel + 2)^CostMul × 1000^WorldID; for example, CostMul 2 at
        // level 0 gives ×4, and world 1 multiplies by a further 1000.
        var mul = Mathf.Pow(CurLevel + 2, refRefit.CostMul);
        var stationMul = ToolMgr.Pow(STATION_COST_MUL, WorldID);
        BigNumber price = new BigNumber(refRefit.BasePrice);
        price.Times(mul).Times(stationMul);
        return price;
    }

    /// <summary>
    /// 是否可以升级
    /// </summary>
    public bool CanUpgrade()
    {
       
        if (IsMax()|| itemState == RefitItemState.Lock)
        {
            return false;
        }
        // Gold must be at least the cost.
        return Singleton<CurrencyMgr>.Instance.CurrentGold.IsBiggerThan(GetCost());
    }
    /// <summary>
    /// 尝试升级
    /// </summary>
    public void TryUpgrade()
    {
        // Upgrades apply only to the world currently in play, so the bulk attempts in
        // RefitMgr.AutoRunData skip every other world.
        if (Singleton<WorldMgr>.Instance.CurWorldID != WorldID)
        {
            return;
        }
        if (CanUpgrade())
        {
            Unlock();
            Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Cost);
        }
    }
    public void Unlock()
    {
        // The charge comes before the level goes up, so the price taken is the one the row showed.
        Singleton<CurrencyMgr>.Instance.MinusGold(GetCost(), GoldType.Gold);
        // Setting CurLevel saves it at once; Refresh then recomputes the lock state against the
        // new, higher unlock level.
        CurLevel++;
        BaseWindowWrapper<UnlockWindow>.Instance.SetData(this);
        Singleton<WindowMgr>.Instance.OpenWindow<UnlockWindow>();
        Singleton<SettingsMgr>.Instance.PlayVibrate();
        Refresh();
        Send.SendMsg(SendType.RefitUIInfoChange);
        Singleton<WindowMgr>.Instance.CloseWindow<RefitWindow>();
    }
}
