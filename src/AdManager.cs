/*
 * Wraps AdsHandler so that interstitials are limited by a 60-second timer and rewarded videos run
 * code supplied by the caller. Init must run first so that the handler's events reach this class.
 * OnUpdate must be called every frame or the timer never opens. ShowReward stores the bonus type
 * and callback that the reward event later uses, so only the latest request's callback runs.
 */
using System;
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
    /// <summary>
    /// Cleared right after it is invoked in RewardDone, so each stored callback runs at most once.
    /// </summary>
    private Action rewardDoneCallBack;
    private Action rewardCancelCallBack;
    private BonusType bonusType;

    #region init

    public void Init()
    {
        AdsHandler.Instance.appKey = "YOUR_APP_KEY";
        // Handlers are attached before AdsHandler.Init so events raised from then on reach them;
        // calling Init again would attach each handler a second time.
        AdsHandler.Instance.OnInterCloseEvent += OnInterClose;
        AdsHandler.Instance.OnRVShownEvent += OnRVShown;
        AdsHandler.Instance.OnRVCloseEvent += OnRVClose;
        AdsHandler.Instance.OnRVRewardUserEvent += OnRVRewardUser;
        AdsHandler.Instance.Init();
    }
    #endregion

    #region inter


    private float curInterTime;
    private bool isShowInter;

    /// <summary>
    /// Adds Time.deltaTime only while interstitials are blocked; after 60 seconds (about 3600
    /// frames at 60 fps) the flag opens and counting stops until ResetShowInter.
    /// </summary>
    public void OnUpdate()
    {
        if (!isShowInter)
        {
            curInterTime += Time.deltaTime;
            if (curInterTime >= 60f)
            {
                curInterTime = 0;
                isShowInter = true;
            }
        }
    }

    private bool IsInterADReady()
    {
        return AdsHandler.Instance.IsInterADReady();
    }


    /// <summary>
    /// Returns early unless the rating count is positive and the timer has opened. If no ad is
    /// loaded, it requests one and leaves the flag open, so the next call tries again without
    /// another minute's wait.
    /// </summary>
    public void ShowInterstitial()
    {
        if (Singleton<RateMgr>.Instance.RateCount <= 0)
            return;

        if (!isShowInter)
            return;

        Singleton<GameAnalytics>.Instance.Log_Event("inter_display");

        if (IsInterADReady())
        {
            Singleton<GameAnalytics>.Instance.Log_Event("inter_clicked");
            AdsHandler.Instance.ShowInterAD();
            // Restarts the wait as soon as the ad is shown; OnInterClose restarts it again when
            // the ad closes.
            ResetShowInter();
        }
        else
        {
            AdsHandler.Instance.LoadInterAD();
        }
    }
    private void OnInterClose() 
    {
        ResetShowInter();
        Singleton<GameAnalytics>.Instance.Log_Event("inter_shown");
    }

    public void ResetShowInter()
    {
        curInterTime = 0;
        isShowInter = false;
    }
    #endregion

    #region Video

    public bool IsRewardReady(bool isTip = true)
    {
        return AdsHandler.Instance.IsRewardADReady();
    }

    public void ShowReward(BonusType _bonusType,Action doneCallBack, Action cancelCallBack = null)
    {
        bonusType = _bonusType;
        rewardDoneCallBack = doneCallBack;
        rewardCancelCallBack = cancelCallBack;
        if (!IsRewardReady())
        {
            SDKManager.Instance.MakeToast("暂无广告!!!");
        }
        AdsHandler.Instance.ShowRewardAD();
    }

    #endregion

    #region OnEvent

    private void OnRVClose()
    {
    }

    private void OnRVShown()
    {
    }

    void OnRVRewardUser()
    {
        RewardDone();
    }

    void RewardDone()
    {
        rewardDoneCallBack?.Invoke();
        LogBonusEvent();
        rewardDoneCallBack = null;
    }

    #endregion

    /// <summary>
    /// Logs two ad events at the current grade: first the bonus-specific key built from the prefix
    /// and bonusType, then the plain one.
    /// </summary>
    void LogBonusEvent()
    {
        string eventKey = "rewarded_shown";
        string eventValue = Singleton<BonusMgr>.Instance.GetBonusDes(
            "rewarded_shown_bonus_",
            bonusType
        );

        int level = Singleton<GradeMgr>.Instance.CurGrade;
        
        Singleton<GameAnalytics>.Instance.Log_AD_Event(eventValue, level);
        Singleton<GameAnalytics>.Instance.Log_AD_Event(eventKey, level);
    }
}
