/*
 * Owns every RefitInfo, with one list per world keyed by world ID and one entry per RefRefit row
 * in cacheMap order. It rebuilds lock states on GradeChange and RefitUIInfoChange, and clears the
 * current world's bubble flags after a grade change. It also answers list, level and "anything to
 * buy" queries. Init must run before other code asks for lists, because a missing world yields a
 * fresh empty list that is never stored.
 */
using System.Collections.Generic;
using System.Linq;
public class RefitMgr : Singleton<RefitMgr>
{
    public const float TIP_ANIM_TIME = .75f;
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
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.RefitUIInfoChange,OnRefitInfoChange);

    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.RefitUIInfoChange, OnRefitInfoChange);

    }

    void OnRefitInfoChange(object[] _objs)
    {
        Refresh();
    }
    void OnGradeChange(object[] _objs)
    {
        Refresh();
        CheckTip();
    }

    private void InitList()
    {
        refitInfoDic.Clear();
        var worldCount = Singleton<WorldMgr>.Instance.GetWorldCount();
        for (int i = 0; i < worldCount; i++)
        {
            List<RefitInfo> list = new List<RefitInfo>();
            //根据RefRefit有多少种类型，实例化多少个类
            var refitIndex = 0;
            foreach (var refRefit in RefRefit.cacheMap.Values)
            {
                // RefitIndex is the row's position in the cache enumeration, the same for every
                // world.
                list.Add(new RefitInfo(refRefit, i, refitIndex));
                refitIndex++;
            }
            refitInfoDic[i] = list;
        }
    }
    private void Refresh()
    {
        foreach (var kvp in refitInfoDic)
        {
            foreach (var refitInfo in kvp.Value)
            {
                refitInfo.Refresh();
            }
        }
    }
    public List<RefitInfo> GetRefitInfoList(int stationID)
    {
        // The stored list itself is returned, so callers share it and can reorder it; an unknown
        // ID gets a new empty list.
        List<RefitInfo> refList = new List<RefitInfo>();
        if (refitInfoDic.ContainsKey(stationID))
        {
            refList = refitInfoDic[stationID];
        }
        return refList;
    }
    public List<RefitInfo> GetSortRefitInfoList(int stationID)
    {
        List<RefitInfo> refList = new List<RefitInfo>();
        if (refitInfoDic.ContainsKey(stationID))
        {
            refList = refitInfoDic[stationID];
            // Sorting happens in place on the stored list, so later GetRefitInfoList calls see
            // this order too.
            refList.Sort(Comparer);
        }
        return refList;
    }

    public int GetRefitLevel(int stationID,RefitType _refitType)
    {
        var level = 0;
        // Returns the level of the last entry of the given type, or 0 if the world has none.
        var list = GetRefitInfoList(stationID).Where(x => x.refRefit.RefitType == _refitType);
        foreach (var refitInfo in list)
        {
            level = refitInfo.CurLevel;
        }

        return level;
    }

    /// <summary>
    /// Items that can still be upgraded come before maxed ones, then come items with lower unlock
    /// levels, then lower RefitIDs. For example, unlock levels 5 and 8 put the 5 first.
    /// </summary>
    public int Comparer(RefitInfo x, RefitInfo y)
    {
        //在堆顶的情况
        if (x.IsMax() && !y.IsMax())
        {
            return 1;
        }
        //在下面的情况
        if (!x.IsMax() && y.IsMax())
        {
            return -1;
        }

        if (x.GetUnlockLevel() > y.GetUnlockLevel())
        {
            return 1;
        }


        if (x.GetUnlockLevel() == y.GetUnlockLevel())
        {
            // An item compared with itself is equal.
            if (x.refRefit.RefitID == y.refRefit.RefitID)
            {
                return 0;
            }
            if (x.refRefit.RefitID <= y.refRefit.RefitID)
            {
                return -1;
            }
            return 1;
        }

        return -1;
    }
    /// <summary>
    /// 判断是否可以解锁
    /// </summary>
    /// <param name="worldID"></param>
    public bool IsCanUnlock(int worldID)
    {
        // Returns true on the first entry that can be upgraded.
        var list = GetRefitInfoList(worldID).Where(x => x.CanUpgrade());
        foreach (var refitInfo in list)
        {
            return true;
        }
        return false;
    }
    public bool IsNotMaxUpgrade(int worldID)
    {
        var list = GetRefitInfoList(worldID).Where(x => !x.IsMax());
        foreach (var refitInfo in list)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 检测气泡提示
    /// </summary>
    public void CheckTip()
    {
        // Runs after Refresh in OnGradeChange, so the lock states it reads are current.
        var worldID = Singleton<WorldMgr>.Instance.CurWorldID;
        var list = GetRefitInfoList(worldID).Where(x => x.CanTip());
        foreach (var refitInfo in list)
        {
            // Only flags that could show (set and unlocked) are cleared, and since the flag key is
            // per world, this clears it for every refit in that world.
            refitInfo.IsTip = false;
        }
    }
    public void AutoRunData()
    {
        foreach (var kvp in refitInfoDic)
        {
            foreach (var refitInfo in kvp.Value)
            {
                // TryUpgrade itself skips worlds other than the current one, so only that world's
                // items can be bought here.
                refitInfo.TryUpgrade();
            }
        }

    }

    //key是worldID,list是RefitInfo列表
    private Dictionary<int, List<RefitInfo>> refitInfoDic = new Dictionary<int, List<RefitInfo>>();
}
