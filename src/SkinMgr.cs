/*
 * Manages the skin collection and the timed doll catch. A cooldown in CatchTime counts down each
 * frame and while the game is offline, is saved on every change, and allows a catch once it
 * reaches 0. A catch click spends diamonds, opens the catch window when the cooldown is over, or
 * shows a rewarded ad that cuts an hour off. When a catch completes, a skin is picked and gains
 * experience: a fixed skin the first time, a weighted draw by Prob after that. Init loads saved
 * flags, builds the skin list and registers message handlers, and Clear removes them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 皮肤管理器
/// </summary>
public class SkinMgr : Singleton<SkinMgr>
{
    /// <summary>
    /// 当前时间
    /// </summary>
    private float curTime;
    private SkinInfo catchSkin;
    private CatchType catchType;
    const float SECOND = 1;
    /// <summary>
    /// Times are in seconds, since Update subtracts frame deltas. Each ad takes one hour off, and
    /// each normal catch sets two hours of cooldown.
    /// </summary>
    const float AD_MINUS_TIME = 60 * 60;
    const float CATCH_COLD_TIME = 2 * 60 * 60;
    string FIRST_CATCH = "FIRST_CATCH_DOLL";
    string FIRST_SKIN = "FIRST_SKIN";
    //抓取消费钻石数量
    public const int DIAMOND_UNLOCK = 100;

    #region PublicAPI
    const string CATCH_TIME = "CATCH_TIME";
    float m_catch_time;
    public float CatchTime
    {
        get { return m_catch_time; }
        set
        {
            // Any negative value is stored as 0 and triggers CatchDollReady, e.g. 5 minus 7 stores
            // 0. Setting exactly 0 stores it without that message.
            if (value < 0)
            {
                value = 0;
                Send.SendMsg(SendType.CatchDollReady);
            }
            this.m_catch_time = value;
            LocalSave.SetFloat(CATCH_TIME, value);
            Send.SendMsg(SendType.CatchDollTimeChange, value);
        }
    }
    /// <summary>
    /// 是否第一次抓取公仔
    /// </summary>
    private bool m_isFirstCatch;
    public bool IsFirstCatch
    {
        get { return m_isFirstCatch; }
        set
        {
            this.m_isFirstCatch = value;
            LocalSave.SetBool(FIRST_CATCH, value);
        }
    }
    private bool m_isFirstSkin;
    public bool IsFirstSkin
    {
        get { return m_isFirstSkin; }
        set
        {
            this.m_isFirstSkin = value;
            LocalSave.SetBool(FIRST_SKIN, value);
        }
    }

    /// <summary>
    /// 公仔信息
    /// </summary>
    public List<SkinInfo> itemInfoList = new List<SkinInfo>();

    public void Init()
    {
        m_isFirstCatch = LocalSave.GetBool(FIRST_CATCH);
        // The first-skin flag defaults to true, so a new save gets the fixed first skin. The
        // cooldown defaults to 0, so the first catch is ready at once.
        m_isFirstSkin = LocalSave.GetBool(FIRST_SKIN, true);
        m_catch_time = LocalSave.GetFloat(CATCH_TIME, 0);
        InitList();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {
    }

    public void Update()
    {
        if (CatchTime <= 0)
            return;
        curTime += Time.smoothDeltaTime;
        // Frame deltas are pooled and subtracted in chunks of at least one second, e.g. 1.02 at
        // once, so saving and messaging happen about once a second.
        if (curTime >= SECOND)
        {
            CatchTime -= curTime;
            curTime = 0;
        }
    }

    #endregion

    #region Message

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.CatchSkinClick, OnCatchDollClick);
        Send.RegisterMsg(SendType.ResetCatchTime, OnResetCatchTime);
        Send.RegisterMsg(SendType.CatchComplete, OnCatchComplete);
        Send.RegisterMsg(SendType.SkinWindowClose, OnSkinWindowClose);
        Send.RegisterMsg(SendType.LogDisplayDollAD, OnLogDisplayDollAD);
        Send.RegisterMsg(SendType.RefreshOfflineTime, OnRefreshOfflineTime);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.CatchSkinClick, OnCatchDollClick);
        Send.UnregisterMsg(SendType.ResetCatchTime, OnResetCatchTime);
        Send.UnregisterMsg(SendType.CatchComplete, OnCatchComplete);
        Send.UnregisterMsg(SendType.SkinWindowClose, OnSkinWindowClose);
        Send.UnregisterMsg(SendType.LogDisplayDollAD, OnLogDisplayDollAD);
        Send.UnregisterMsg(SendType.RefreshOfflineTime, OnRefreshOfflineTime);
    }
    private void OnRefreshOfflineTime(object[] _objs)
    {
        // Time spent offline counts against the cooldown, and the setter clamps any overshoot to
        // 0.
        CatchTime -= TimeMgr.Instance.GetOffTime();
    }
    private void OnSkinWindowClose(object[] _objs)
    {
        // The skin saved by OnCatchComplete is shown once in a tip window after the skin window
        // closes, and then dropped.
        if (catchSkin != null)
        {
            BaseWindowWrapper<SkinTipWindow>.Instance.SetData(catchSkin);
            WindowMgr.Instance.OpenWindow<SkinTipWindow>();
            catchSkin = null;
        }
    }
    private void OnLogDisplayDollAD(object[] _objs)
    {
        LogDisplay();
    }
    /// <summary>
    /// 开始抓取,空公仔
    /// </summary>
    /// <param name="_objs"></param>
    private void OnCatchComplete(object[] _objs)
    {
        // Only normal catches restart the cooldown, and diamond catches leave it unchanged.
        // catchType holds the value set by the latest OnCatchDollClick.
        if (catchType == CatchType.Normal)
            CatchTime = CATCH_COLD_TIME;
        // This runs before the first-skin check below, and GetDollInfo clears IsFirstSkin on the
        // first grab, so the branch sees the flag after that change.
        SkinInfo _itemInfo = GetDollInfo();
        if (!m_isFirstSkin)
        {
            IsFirstCatch = true;
            this.catchSkin = _itemInfo;
        }
        Send.SendMsg(SendType.CreateSkinTip, _itemInfo);
    }
    private void OnResetCatchTime(object[] _objs)
    {
        CatchTime = CATCH_COLD_TIME;
    }
    /// <summary>
    /// 领奖公仔
    /// </summary>
    /// <param name="_objs"></param>
    private void OnCatchDollClick(object[] _objs)
    {
        // The first argument must be a CatchType. The diamond path returns whether or not the 100
        // diamonds could be taken, and opens the catch window only when they were.
        catchType = (CatchType)_objs[0];
        //钻石解锁公仔
        if (catchType == CatchType.Diamond)
        {
            if (CurrencyMgr.Instance.MinusGold(new BigNumber(DIAMOND_UNLOCK), GoldType.Diamond))
            {
                Send.SendMsg(SendType.HideSkinBG);
                WindowMgr.Instance.OpenWindow<GetSkinWindow>();
            }
            return;
        }
        //正常公仔解锁
        if (IsCatchDollReady())
        {
            Send.SendMsg(SendType.HideSkinBG);
            WindowMgr.Instance.OpenWindow<GetSkinWindow>();
            return;
        }

        // While the cooldown runs, a rewarded ad is offered, and Reward shortens the cooldown when
        // the ad succeeds.
        AdManager.Instance.ShowReward(BonusType.Skin, Reward);
    }

    #endregion

    /// <summary>
    /// 初始化道具
    /// </summary>
    void InitList()
    {
        itemInfoList.Clear();
        foreach (var value in RefSkin.cacheMap.Values)
        {
            itemInfoList.Add(new SkinInfo(value));
        }
    }
    /// <summary>
    /// 抓取公仔是否可用，如果抓取时间<=0就是可用
    /// </summary>
    /// <returns></returns>
    public bool IsCatchDollReady()
    {
        return CatchTime <= 0;
    }

    private void Reward()
    {
        // For example, 5000 seconds left become 1400, and another display is logged if an ad is
        // ready. With 3000 left, the setter clamps the result to 0 and the method stops.
        CatchTime -= AD_MINUS_TIME;

        if (CatchTime <= 0)
        {
            return;
        }
        if (AdManager.Instance.IsRewardReady(true))
        {
            LogDisplay();
        }
    }

    /// <summary>
    /// 通过抓取概率随机获取公仔信息
    /// </summary>
    /// <returns></returns>
    private SkinInfo GetDollInfo()
    {
        SkinInfo _skinInfo = null;
        if (IsFirstSkin)
        {
            IsFirstSkin = false;
            int firstSkinID = 3002;
            // The loop keeps the last skin whose ID matches. If none matches, the weighted draw
            // below runs instead.
            foreach (var skinInfo in itemInfoList.Where(x => x.CurRefSkin.SkinID == firstSkinID))
            {
                _skinInfo = skinInfo;
            }
            if (_skinInfo != null)
            {
                _skinInfo.AddExp();
                return _skinInfo;
            }
        }
        // Weights follow the list order, so the index from ToolMgr.Probability maps straight back
        // into itemInfoList.
        List<int> weight = new List<int>();
        foreach (var item in itemInfoList)
        {
            weight.Add(item.CurRefSkin.Prob);
        }
        int _index = ToolMgr.Probability(weight);
        if (_index >= 0 && _index < itemInfoList.Count)
            _skinInfo = itemInfoList[_index];
        _skinInfo.AddExp();
        return _skinInfo;
    }
    /// <summary>
    /// 通过公仔状态获取部分公仔列表信息
    /// </summary>
    /// <returns></returns>
    public SkinInfo GetBuddyDollInfo()
    {
        SkinInfo _skinInfo = null;
        int randMin = -3;
        List<SkinInfo> dollList = new List<SkinInfo>();
        foreach (var skinInfo in itemInfoList.Where(x => x.CurDollState != DollState.Lock))
        {
            dollList.Add(skinInfo);
        }
        if (dollList.Count < 0)
        {
            return _skinInfo;
        }
        // Range with int bounds excludes the maximum, so the result runs from -3 to Count-1, and a
        // negative result means no skin. With 2 unlocked skins, 3 of the 5 outcomes return null;
        // with none unlocked, every outcome does.
        int randIndex = UnityEngine.Random.Range(randMin, dollList.Count);
        if (randIndex < 0)
        {
            return _skinInfo;
        }
        _skinInfo = dollList[randIndex];
        return _skinInfo;
    }

    public bool IsEnoughDiamond()
    {
        return CurrencyMgr.Instance.IsEnoughGold(new BigNumber(DIAMOND_UNLOCK), GoldType.Diamond);
    }

    private void LogDisplay()
    {
        var eventName = BonusMgr.Instance.GetBonusDes("bonus_displayed_", BonusType.Skin);
        GameAnalytics.Instance.Log_AD_Event(eventName, GradeMgr.Instance.CurGrade);
    }

    public List<SkinInfo> GetUnlockSkin()
    {
        List<SkinInfo> unlockSkin = new List<SkinInfo>();
        // Any skin whose state is not Lock counts as unlocked.
        foreach (var item in SkinMgr.Instance.itemInfoList.Where(x => x.CurDollState != DollState.Lock))
        {
            unlockSkin.Add(item);
        }
        return unlockSkin;
    }
}
