/*
 * Keeps one QueueData per world, keyed by world index from 0 to the world count minus one. Each
 * QueueData holds that world's capacity, length and customer upgrade infos, all created in Init.
 * Queries report whether any of a world's three can be upgraded or is at max, and AutoRunData
 * tries to upgrade every one of them. A station click message opens the queue window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QueueMgr : Singleton<QueueMgr>
{
    public const int QUEUE_COUNT = 3;

    Dictionary<int, QueueData> datasDic = new Dictionary<int, QueueData>();

    public void Init()
    {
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

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.OnQueueStationClick, OnQueueStationClick);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.OnQueueStationClick, OnQueueStationClick);
    }
    private void OnQueueStationClick(object[] _objs)
    {
        WindowMgr.Instance.OpenWindow<QueueWindow>();
    }

    void InitList()
    {
        for (int i = 0; i < WorldMgr.Instance.GetWorldCount(); i++)
        {
            QueueData data = new QueueData();
            data.capacityInfo = new QueueCapacityInfo(i);
            data.lengthInfo = new QueueLengthInfo(i);
            data.customersInfo = new QueueCustomerInfo(i);
            datasDic[i] = data;
        }
    }

    /// <summary>
    /// An unknown ID gives a new QueueData instead of null, so the lookup itself never throws.
    /// </summary>
    public QueueData GetQueueData(int stationID)
    {
        QueueData data = new QueueData();
        if (datasDic.ContainsKey(stationID))
        {
            data = datasDic[stationID];
        }
        return data;
    }

    public QueueData GetCurWaitData()
    {
        return GetQueueData(WorldMgr.Instance.CurWorldID);
    }

    /// <summary>
    /// Returns false when the current world has no entry. Where is lazy, so checks run in the order
    /// customers, capacity, length and stop at the first info that can upgrade.
    /// </summary>
    public bool CanUpgrade()
    {
        bool hasEnough = false;
        int curID = WorldMgr.Instance.CurWorldID;
        QueueData data=new QueueData();
        if (!datasDic.ContainsKey(curID))
            return hasEnough;
        data = datasDic[curID];
        var list=new List<QueueInfo>();
        list.Add(data.customersInfo);
        list.Add(data.capacityInfo);
        list.Add(data.lengthInfo);
        var tmp = list.Where(x => x.CanUpgrade());
        foreach (var item in tmp)
        {
            hasEnough = true;
            break;
        }
        return hasEnough;
    }

    /// <summary>
    /// The same test as CanUpgrade but for any world. The || stops at the first info that can
    /// upgrade.
    /// </summary>
    public bool IsCanUpgrade(int worldID)
    {
        if (datasDic.ContainsKey(worldID))
        {
            QueueData data = datasDic[worldID];
            if (data.customersInfo.CanUpgrade() || data.capacityInfo.CanUpgrade() || data.lengthInfo.CanUpgrade())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True if at least one of the world's three upgrades is at max, not all of them.
    /// </summary>
    public bool IsAnyUpgradeMax(int worldID)
    {
        if (datasDic.ContainsKey(worldID))
        {
            QueueData data = datasDic[worldID];
            if (data.capacityInfo.IsMax() || data.lengthInfo.IsMax() || data.customersInfo.IsMax())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 自动执行数据优化
    /// </summary>
    public void AutoRunData()
    {
        foreach (var item in datasDic)
        {
            QueueData tmpData = item.Value;
            tmpData.customersInfo.TryUpgrade();
            tmpData.capacityInfo.TryUpgrade();
            tmpData.lengthInfo.TryUpgrade();
        }
    }
}
