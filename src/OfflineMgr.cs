/*
 * Works out and offers the gold earned while the game was closed. StartBattle and each
 * RefreshOfflineTime message rebuild a per-second rate from all worlds' total minimum earning and
 * multiply it by the offline seconds, capped at 7200. If the player was away more than 15 seconds
 * and the sum exceeds 10, it is raised to at least 200 and passed to the collect window. A later
 * CollectOffline message adds TotalMoney times the int it carries.
 */
using UnityEngine;

public class OfflineMgr : Singleton<OfflineMgr>
{
    private BigNumber offlineBaseMoney = new BigNumber(null, 0);
    const float OFFLINE_MUL = 1.5f;
    const float TO_SECOND = 0.0166666675f;
    public BigNumber TotalMoney { get; set; }
    const float OFFLINE_MAX_MUL = 0.00125f;

    public void Init()
    {
        InitMsg();
    }

    public void StartBattle()
    {
        CheckOffMoney();
    }

    public void Clear()
    {
        ClearMsg();
    }

    void InitMsg()
    {
        Send.RegisterMsg(SendType.RefreshOfflineTime, OnRefreshOfflineTime);
        Send.RegisterMsg(SendType.CollectOffline, OnCollectOfflineMoney);
    }

    void ClearMsg()
    {
        Send.UnregisterMsg(SendType.RefreshOfflineTime, OnRefreshOfflineTime);
        Send.UnregisterMsg(SendType.CollectOffline, OnCollectOfflineMoney);
    }

    void OnCollectOfflineMoney(object[] _objs)
    {
        //播放粒子效果
        ParticleMgr.Instance.CreateParticle(ParticleType.Collect, new Vector3(0, 0, 100));

        //修改金币
        CurrencyMgr.Instance.AddGold(TotalMoney.Times((int)_objs[0]));
    }

    void OnRefreshOfflineTime(object[] _objs)
    {
        CheckOffMoney();
    }

    private void InitBaseMoney()
    {
        BigNumber baseMoney = WorldMgr.Instance.GetTotalMinEarn();
        // The per-second rate is the worlds' total minimum earning scaled by this fixed factor.
        // GetOfflineMoney multiplies it by seconds.
        offlineBaseMoney = new BigNumber(baseMoney.Times(0.0000208333331f));
    }

    /// <summary>
    ///收入规则: 每秒的基础收入*离线秒数,最多2小时
    /// </summary>
    /// <returns></returns>
    private BigNumber GetOfflineMoney()
    {
        //最大离线120分钟
        long max = 7200;
        long time = TimeMgr.Instance.GetOffTime();
        // An absence of 10000 seconds is paid as 7200 seconds.
        time = time > max ? max : time;
        // The multiplication works on a new BigNumber built from the rate, not on the field
        // itself.
        return new BigNumber(offlineBaseMoney).Times(time);
    }

    private void CheckOffMoney()
    {
        InitBaseMoney();
        TotalMoney = GetOfflineMoney();
        if (TimeMgr.Instance.GetOffTime() > 15 && TotalMoney.IsBiggerAndNotEquals(new BigNumber(10)))
        {
            //发送获取离线消息
            BigNumber mincash = new BigNumber(200);
            // A sum of 50 passes the check above and is shown as 200. A sum of 5 opens no window
            // at all.
            if (!TotalMoney.IsBiggerThan(mincash))
            {
                TotalMoney = mincash;
            }
            BaseWindowWrapper<CollectWindow>.Instance.SetData(CollectType.Offline, TotalMoney);
            WindowMgr.Instance.OpenWindow<CollectWindow>();
        }
    }
}
