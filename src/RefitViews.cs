/*
 * Maps each world ID to the RefitItemView on the child of the pooled "Refit" object with the same
 * index. It shows only the current world's view and refreshes views on grade, world and refit
 * messages. Init depends on RefitMgr already holding its lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// refit视图管理类
/// </summary>
public class RefitViews : Singleton<RefitViews>
{
    private Transform refitRoot;
    //记录不同站位的视图
    private Dictionary<int, RefitItemView> itemViewDic = new Dictionary<int, RefitItemView>();

    public void Init()
    {
        InitData();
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
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.RefitInfoChange, OnRefitInfoChange);


    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.RefitInfoChange, OnRefitInfoChange);
    }

    void OnGradeChange(object[] _objs)
    {
        RefreshRefit(Singleton<WorldMgr>.Instance.CurWorldID);
    }

    private  void OnWorldChange(object[] _objs)
    {
       
        Refresh();
    }

    void OnRefitInfoChange(object[] _objs)
    {
        // The payload is the world ID followed by the refit's ID as a string, matching the child
        // names RefitItemView searches for.
        int worldID = (int)_objs[0];
        var searchName = (string)_objs[1];
        // Only the world on screen gets the animated single-item refresh; other worlds are updated
        // without effects.
        if (worldID != Singleton<WorldMgr>.Instance.CurWorldID)
        {
            RefreshRefit(worldID);
        }
        else
        {
            RefreshRefit(worldID, searchName);
        }
    }

    private void InitData()
    {
        refitRoot = Singleton<ObjectPool>.Instance.Get("Refit","Refit").transform;
        var stationCount = refitRoot.childCount;

        for (int i = 0; i < stationCount; i++)
        {
            // The child index doubles as the world ID, so the children must be ordered by world.
            var itemView = Util.AddMissingComponent<RefitItemView>(refitRoot.GetChild(i));
            if (itemView != null)
            {
                itemViewDic[i] = itemView;
                itemView.Init();
                itemView.SetData(Singleton<RefitMgr>.Instance.GetRefitInfoList(i));
            }
            else
            {
                Debug.LogErrorFormat("Refit View {0} is null!", i);
            }
        }
        // Sets visibility before the first refresh, so the current world's view is the only one
        // shown.
        Refresh();
    }
    private void Refresh()
    {
        var worldID = Singleton<WorldMgr>.Instance.CurWorldID;
        foreach (var kvp in itemViewDic)
        {
            // Views are hidden rather than destroyed, so every world's view keeps its data for a
            // later WorldChange.
            kvp.Value.gameObject.SetActive(kvp.Key == worldID);
        }
        RefreshRefit(worldID);
    }

    private void RefreshRefit(int worldID)
    {
        if (itemViewDic.ContainsKey(worldID))
        {
            itemViewDic[worldID].Refresh();
        }
    }
    private void RefreshRefit(int worldID,string searchName)
    {
        if (itemViewDic.ContainsKey(worldID))
        {
            itemViewDic[worldID].Refresh(searchName);
        }
    }
}
