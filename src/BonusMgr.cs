using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the Speed, Gold, Exp and Boost bonuses and ticks their timers. Every BONUS_INTERVAL
/// seconds it offers one Speed, Gold or Exp bonus on the bonus panel, and every FLY_INTERVAL
/// seconds it sends the flying gold bonus. The first of each is free, later ones need an ad.
/// </summary>
public class BonusMgr : Singleton<BonusMgr>
{
    const string FREE_BONUS_KEY = "Free_Bonus_Key";
    const string FREE_FLY_KEY = "Free_Fly_Key";
    const string BOOST_COUNT = "BOOST_COUNT";

    /// <summary>
    /// Seconds from the end of one bonus offer to the next.
    /// </summary>
    const float BONUS_INTERVAL = 60f;
    /// <summary>
    /// Seconds a paid offer waits before it lapses; the free one waits until it is taken.
    /// </summary>
    const float BONUS_SHOW_TIME = 20f;
    /// <summary>
    /// Seconds from the fly bonus leaving (taken or gone after 45 s) to the next one.
    /// </summary>
    const float FLY_INTERVAL = 90f;
    /// <summary>
    /// The fly bonus pays as much as this many sword sales in the current world, bonuses aside.
    /// </summary>
    const float FLY_SALES = 20f;
    const float CHECK_INTERVAL = 1f;

    List<BonusInfo> bonusInfoList = new List<BonusInfo>();
    List<BonusInfo> offerList = new List<BonusInfo>();

    public BonusInfo BoostInfo { get; private set; }

    public BigNumber flyNum = new BigNumber();

    int m_boostCount;
    public int BoostCount
    {
        get { return m_boostCount; }
        set
        {
            m_boostCount = value;
            LocalSave.SetInt(BOOST_COUNT, value);
            Send.SendMsg(SendType.BoostCountChange);
        }
    }

    BonusInfo curOfferInfo;
    float offerWaitTime;
    float offerShowTime;

    bool isFlyShow;
    float flyWaitTime;

    float checkTime;
    bool isBoostShow;

    public void Init()
    {
        m_boostCount = LocalSave.GetInt(BOOST_COUNT, 0);
        BoostInfo = new BoostInfo();
        bonusInfoList.Clear();
        bonusInfoList.Add(new BonusSpeedInfo());
        bonusInfoList.Add(new BonusGoldInfo());
        bonusInfoList.Add(new BonusExpInfo());
        offerList.Clear();
        offerList.AddRange(bonusInfoList);
        bonusInfoList.Add(BoostInfo);
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void Update()
    {
        float dt = Time.deltaTime;
        foreach (BonusInfo info in bonusInfoList)
        {
            info.OnUpdate(dt);
        }
        UpdateOffer(dt);
        UpdateFly(dt);

        checkTime += dt;
        if (checkTime >= CHECK_INTERVAL)
        {
            checkTime = 0f;
            CheckAD();
            CheckBoost();
        }
    }

    #region Message
    void InitMsg()
    {
        Send.RegisterMsg(SendType.HideBtnBonus, OnHideBtnBonus);
        Send.RegisterMsg(SendType.FlyBonusClick, OnFlyBonusClick);
        Send.RegisterMsg(SendType.ResetFlyBonus, OnResetFlyBonus);
        Send.RegisterMsg(SendType.CollectFlyBonus, OnCollectFlyBonus);
        Send.RegisterMsg(SendType.ShowBoostAD, OnShowBoostAD);
        Send.RegisterMsg(SendType.RewardBonus, OnRewardBonus);
    }

    void ClearMsg()
    {
        Send.UnregisterMsg(SendType.HideBtnBonus, OnHideBtnBonus);
        Send.UnregisterMsg(SendType.FlyBonusClick, OnFlyBonusClick);
        Send.UnregisterMsg(SendType.ResetFlyBonus, OnResetFlyBonus);
        Send.UnregisterMsg(SendType.CollectFlyBonus, OnCollectFlyBonus);
        Send.UnregisterMsg(SendType.ShowBoostAD, OnShowBoostAD);
        Send.UnregisterMsg(SendType.RewardBonus, OnRewardBonus);
    }

    /// <summary>
    /// The bonus panel sends this whenever it hides, whether the offer was taken or lapsed.
    /// </summary>
    void OnHideBtnBonus(object[] _objs)
    {
        curOfferInfo = null;
        offerWaitTime = 0f;
    }

    /// <summary>
    /// The first fly bonus is free; later ones open the window only after the reward ad. BonusType
    /// has no fly member, so the ad is logged as Gold.
    /// </summary>
    void OnFlyBonusClick(object[] _objs)
    {
        if (AlreadyFree(FREE_FLY_KEY))
        {
            AdManager.Instance.ShowReward(BonusType.Gold, OpenFlyWindow);
        }
        else
        {
            OpenFlyWindow();
        }
    }

    void OnResetFlyBonus(object[] _objs)
    {
        isFlyShow = false;
        flyWaitTime = 0f;
    }

    void OnCollectFlyBonus(object[] _objs)
    {
        CurrencyMgr.Instance.AddGold((BigNumber)_objs[0]);
    }

    void OnShowBoostAD(object[] _objs)
    {
        AdManager.Instance.ShowReward(BonusType.Boost, BoostInfo.Reward);
    }

    /// <summary>
    /// Spin wheel prize: starts the bonus of the given type at once.
    /// </summary>
    void OnRewardBonus(object[] _objs)
    {
        BonusInfo info = GetBonusInfo((BonusType)_objs[0]);
        if (info != null)
        {
            info.Reward();
        }
    }
    #endregion

    #region PublicAPI
    /// <summary>
    /// Null for a type without a timed bonus.
    /// </summary>
    public BonusInfo GetBonusInfo(BonusType type)
    {
        foreach (BonusInfo info in bonusInfoList)
        {
            if (info.BonusType == type)
                return info;
        }
        return null;
    }

    /// <summary>
    /// 1 normally, 2 while the bonus of that type runs.
    /// </summary>
    public float GetGlobalValue(BonusType type)
    {
        BonusInfo info = GetBonusInfo(type);
        return info == null ? 1f : info.GetGlobalValue();
    }

    public bool IsGlobalUp(BonusType type)
    {
        BonusInfo info = GetBonusInfo(type);
        return info != null && info.isBonusUp;
    }

    /// <summary>
    /// Analytics key, e.g. "bonus_displayed_Boost".
    /// </summary>
    public string GetBonusDes(string prefix, BonusType type)
    {
        return prefix + type;
    }

    public bool AlreadyFree(string key)
    {
        return LocalSave.GetBool(key, false);
    }

    public void SetHasFree(string key, bool value)
    {
        LocalSave.SetBool(key, value);
        Send.SendMsg(SendType.FreeStateChange, key);
    }

    /// <summary>
    /// Sets flyNum to FLY_SALES sales at the current world's base earn (x1000 per world, as
    /// SwordMgr.GetEarn) and returns it.
    /// </summary>
    public BigNumber GetShowFlyNum()
    {
        int worldID = WorldMgr.Instance.CurWorldID;
        flyNum = StageMgr.Instance.GetBaseEarn(worldID).Times(ToolMgr.Pow(1000, worldID) * FLY_SALES);
        return flyNum;
    }
    #endregion

    /// <summary>
    /// Counts to the next offer while none is shown; a paid offer counts down its progress bar
    /// and lapses after BONUS_SHOW_TIME.
    /// </summary>
    void UpdateOffer(float dt)
    {
        if (curOfferInfo == null)
        {
            offerWaitTime += dt;
            if (offerWaitTime >= BONUS_INTERVAL)
            {
                offerWaitTime = 0f;
                ShowOffer();
            }
            return;
        }

        if (!AlreadyFree(FREE_BONUS_KEY))
            return;

        offerShowTime += dt;
        Send.SendMsg(SendType.RefreshBonusProgress, Mathf.Clamp01(1f - offerShowTime / BONUS_SHOW_TIME));
        if (offerShowTime >= BONUS_SHOW_TIME)
        {
            curOfferInfo = null;
            Send.SendMsg(SendType.HideBonusView);
        }
    }

    /// <summary>
    /// Offers one bonus that is not running now, picked at random; a paid offer needs an ad ready.
    /// </summary>
    void ShowOffer()
    {
        if (AlreadyFree(FREE_BONUS_KEY) && !AdManager.Instance.IsRewardReady())
            return;

        List<BonusInfo> list = offerList.FindAll(x => x.CanShow() && !x.isBonusUp);
        if (list.Count == 0)
            return;

        curOfferInfo = list[Random.Range(0, list.Count)];
        offerShowTime = 0f;
        Send.SendMsg(SendType.ShowBonusView, curOfferInfo);
    }

    void UpdateFly(float dt)
    {
        if (isFlyShow)
            return;

        flyWaitTime += dt;
        if (flyWaitTime < FLY_INTERVAL)
            return;

        flyWaitTime = 0f;
        if (AlreadyFree(FREE_FLY_KEY) && !AdManager.Instance.IsRewardReady())
            return;

        isFlyShow = true;
        Send.SendMsg(SendType.ShowFlyBonus);
    }

    /// <summary>
    /// While an offer or the fly bonus is on screen and no ad is ready, the panels take away what
    /// would need one.
    /// </summary>
    void CheckAD()
    {
        if ((curOfferInfo != null || isFlyShow) && !AdManager.Instance.IsRewardReady())
        {
            Send.SendMsg(SendType.CheckADReady);
        }
    }

    /// <summary>
    /// Sends ShowBoost once, when the boost teach step's level is first reached. TeachMgr is built
    /// after this manager, so the step is looked up here.
    /// </summary>
    void CheckBoost()
    {
        if (isBoostShow)
            return;

        TeachInfo teachBoost = TeachMgr.Instance.GetTeachInfo(TeachType.Boost);
        if (teachBoost != null && teachBoost.IsEnoughLevel())
        {
            isBoostShow = true;
            Send.SendMsg(SendType.ShowBoost);
        }
    }

    void OpenFlyWindow()
    {
        BaseWindowWrapper<FlyWindow>.Instance.SetData(flyNum);
        WindowMgr.Instance.OpenWindow<FlyWindow>();
    }
}
