/*
 * Runs the lucky wheel: up to six free spins a day through rewarded ads, diamond spins costing 50,
 * and a first diamond spin that is free and lands on gold. Spins are drawn by weight from the
 * RefSpin entries, and the result goes out in a RewardSpin message. The reward is paid when a
 * RewardSpinResult message returns the chosen RefSpin. The daily free count is saved on every
 * change and reset to 0 by RefreshDaily.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 幸运转盘管理器
/// </summary>
public class SpinMgr : Singleton<SpinMgr>
{
    const int MAX_DAILY_FREE = 6;
    public const int DIAMOND_COST = 50;
    /// <summary>
    /// Six equal slices of 60 degrees each.
    /// </summary>
    public const float SINGLE_AREA_ANGLE = 360f / 6f;
    /// <summary>
    /// Gold paid by a gold slice and shown on its label. GetSpinGoldNum refreshes it from BonusMgr,
    /// and both the payout and the label use the value it last stored.
    /// </summary>
    public BigNumber spinNum = new BigNumber((string)null);

    #region PublicAPI

    const string DAILY_FREE_COUNT = "DAILY_FREE_COUNT";
    int m_dailyFreeCount;
    public int DailyFreeCount
    {
        get { return m_dailyFreeCount; }
        set
        {
            this.m_dailyFreeCount = value;
            LocalSave.SetInt(DAILY_FREE_COUNT, value);
            Send.SendMsg(SendType.DailyFreeCountChange);

        }
    }
    //转盘信息列表
    public List<SpinInfo> spinInfoList = new List<SpinInfo>();
    //权重列表
    private List<int> weightList = new List<int>();

    string FIRST_SPIN = "FIRST_SPIN";
    bool m_firstSpin;
    public bool FirstSpin
    {
        get { return m_firstSpin; }
        set
        {
            this.m_firstSpin = value;
            LocalSave.SetBool(FIRST_SPIN, value);
        }
    }

    public void Init()
    {
        m_firstSpin = LocalSave.GetBool(FIRST_SPIN, true);
        m_dailyFreeCount = LocalSave.GetInt(DAILY_FREE_COUNT);
        InitList();
        InitMsg();
    }
    public void Clear()
    {
        ClearMsg();
    }

    #endregion

    #region Message
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.RefreshDaily, OnRefreshDaily);
        Send.RegisterMsg(SendType.RewardSpinResult, OnRewardSpinResult);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.RefreshDaily, OnRefreshDaily);
        Send.UnregisterMsg(SendType.RewardSpinResult, OnRewardSpinResult);
    }
    private void OnRewardSpinResult(object[] _objs)
    {
        GetSpinReward((RefSpin)_objs[0]);
    }
    private void OnRefreshDaily(object[] _objs)
    {
        ResetDaily();
    }
    #endregion

    /// <summary>
    /// 初始化转盘信息列表
    /// </summary>
    public void InitList()
    {
        spinInfoList.Clear();
        // Both lists are filled in the same loop, so a weight index from ToolMgr.Probability
        // selects the matching SpinInfo.
        weightList.Clear();
        foreach (var item in RefSpin.cacheMap.Values)
        {
            spinInfoList.Add(new SpinInfo(item));
            weightList.Add(item.Weight);
        }
    }
    /// <summary>
    /// 点击免费抽奖
    /// </summary>
    /// <returns></returns>
    public SpinInfo TryFreeUnlock()
    {
        // Always returns null. The spin happens in Reward once the ad completes, and its result
        // arrives through the RewardSpin message.
        if (IsDailyFree())
        {
            AdManager.Instance.ShowReward(BonusType.Spin, Reward);
        }
        return null;
    }

    private void Reward()
    {
        SpinInfo _spinInfo = SpinResult(false);
        // The free count rises only after a completed ad; after two ads, ProgressDailyFree shows
        // (4/6).
        DailyFreeCount++;
        Send.SendMsg(SendType.RewardSpin, _spinInfo);
    }

    /// <summary>
    /// 钻石解锁
    /// </summary>
    /// <returns></returns>
    public SpinInfo TryDiamondUnLock()
    {
        SpinInfo _spinInfo = null;
        // The first spin costs nothing, is forced to a gold slice and advances the spin teach.
        // Later spins return null when the diamonds cannot be taken.
        if (FirstSpin)
        {
            _spinInfo = SpinResult(true);
            FirstSpin = false;
            Send.SendMsg(SendType.SetTeachCount, TeachType.Spin, 1);
            return _spinInfo;
        }
        //钻石消费成功
        if (CurrencyMgr.Instance.MinusGold(new BigNumber(DIAMOND_COST), GoldType.Diamond))
        {
            _spinInfo = SpinResult(false);
            GameAnalytics.Instance.Log_Event("Spin_Diamond");
            GameAnalytics.Instance.Log_Event("Spin");
        }
        return _spinInfo;
    }

    public bool IsDiamondEnough()
    {
        return CurrencyMgr.Instance.IsEnoughGold(new BigNumber(DIAMOND_COST), GoldType.Diamond);
    }

    public BigNumber GetSpinGoldNum()
    {
        spinNum = BonusMgr.Instance.GetShowFlyNum();
        return spinNum;
    }
    /// <param name="isFree">是否免费抽奖</param>
    private SpinInfo SpinResult(bool isFree)
    {
        int _index;
        if (isFree)//如果免费抽奖
        {
            //获取第一个金币奖
            foreach (var item in spinInfoList.Where(x => x.refSpin.RewardType == RewardType.Gold))
            {
                return item;
            }
        }
        _index = ToolMgr.Probability(weightList);
        return spinInfoList[_index];
    }

    private void GetSpinReward(RefSpin refSpin)
    {
        switch (refSpin.RewardType)
        {
            case RewardType.Speed:
                {
                    Send.SendMsg(SendType.RewardBonus, BonusType.Speed);
                }
                break;
            case RewardType.DoubleGold:
                {
                    Send.SendMsg(SendType.RewardBonus, BonusType.Gold);
                }
                break;
            case RewardType.Exp:
                {
                    Send.SendMsg(SendType.RewardBonus, BonusType.Exp);
                }
                break;
            case RewardType.Gold:
                {
                    // Gold pays the stored spinNum, while Diamond pays the entry's own RewardNum.
                    // The bonus types are handed to the bonus system as messages.
                    CurrencyMgr.Instance.AddGold(spinNum, GoldType.Gold);
                }
                break;
            case RewardType.Diamond:
                {
                    BigNumber num = new BigNumber(refSpin.RewardNum);
                    CurrencyMgr.Instance.AddGold(num, GoldType.Diamond);
                }
                break;
        }
    }
    public bool IsDailyFree()
    {
        return DailyFreeCount < MAX_DAILY_FREE;
    }
    public string ProgressDailyFree()
    {
        return $"({MAX_DAILY_FREE - DailyFreeCount}/{MAX_DAILY_FREE})";
    }

    public string GetNextFreeDes()
    {
        return TimeMgr.Instance.GetNextDayInterval();
    }
    private void ResetDaily()
    {
        DailyFreeCount = 0;
    }
}

public class SpinInfo
{
    public RefSpin refSpin;
    public SpinInfo(RefSpin _refSpin)
    {
        refSpin = _refSpin;
    }

    public RewardData GetRewardData()
    {
        string itemName = "";
        // All three bonus types share this label: the localized add followed by 30s.
        string bonusTimeDes = RefLanguage.GetValue("add") + " " + 30 + "s";
        string iconName = "";
        string iconDes = "";
        switch (refSpin.RewardType)
        {
            case RewardType.Speed:
                itemName = "Double Speed x";
                iconName = "BonusSpeed";
                iconDes = bonusTimeDes;
                break;
            case RewardType.DoubleGold:
                itemName = "Double Gold";
                iconName = "BonusGold";
                iconDes = bonusTimeDes;
                break;
            case RewardType.Exp:
                itemName = "Double Exp";
                iconName = "BonusEXP";
                iconDes = bonusTimeDes;
                break;
            case RewardType.Gold:
                itemName = "Earning";
                iconName = "icon_Price";
                iconDes = "x" + Singleton<SpinMgr>.Instance.spinNum.To3LengthString();
                break;
            case RewardType.Diamond:
                itemName = "Diamond";
                iconName = "diamond";
                iconDes = $"x{refSpin.RewardNum}";
                break;
        }

        // The fields are assigned without new, which the language allows only because RewardData
        // is a struct. A reward type outside the switch yields an empty icon name.
        RewardData rewardData;
        rewardData.iconDes = RefLanguage.GetValue(itemName) +" " + iconDes;
        rewardData.iconName = iconName;
        return rewardData;
    }
}
