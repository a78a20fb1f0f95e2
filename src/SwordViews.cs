/*
 * Keeps one pooled view object per sword in the current world: a SwordItemView for each sword with
 * a stage, and a SwordSellItemView for each sword that is waiting, moving or being sold. Init
 * builds the two root objects, the sell-position proxy and the material list, warms the pool, and
 * then subscribes to messages, so it must run before any message arrives. WorldChange clears every
 * view and rebuilds both lists from SwordMgr for CurWorldID; SwordInfoChange rebuilds only the
 * sword list; AddWaitSellItem and ClearSwordInfo touch single sell views. Views are matched first
 * by SaveKey, then reused when idle, and otherwise taken from the pool, and they are never removed
 * from the lists. LateUpdate drives every view's OnUpdate each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 剑View管理
/// </summary>
public class SwordViews:Singleton<SwordViews>
{
    /// <summary>
    /// Holds every sword view ever created, live or idle; RefreshList reuses entries and never
    /// removes them.
    /// </summary>
    List<SwordItemView> itemViewList = new List<SwordItemView>();
    /// <summary>
    /// Sell views, kept and reused the same way as itemViewList; OnWorldChange and OnClearSwordInfo
    /// are the only places that clear their data.
    /// </summary>
    List<SwordSellItemView> itemSellList = new List<SwordSellItemView>();
    /// <summary>
    /// Filled by InitMatData in a fixed order, so index 0 to 3 maps to sword_color_1 to
    /// sword_color_4.
    /// </summary>
    public List<Material> swordMatList = new List<Material>();

    GameObject SwordViewRoot;
    GameObject SwordSellViewRoot;
    /// <summary>
    /// Its SwordSellPosList supplies both the wait-park positions and, as its last entry, the sell
    /// position used by GetParkTran.
    /// </summary>
    SwordSellPosProxy swordSellPosProxy;

    #region 主逻辑
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        SwordViewRoot = new GameObject("SwordViewRoot");
        SwordSellViewRoot = new GameObject("SwordSellViewRoot");

        // The proxy component is added to the pooled "SellPosRoot" object; AddMissingComponent
        // reuses an existing one rather than adding a second.
        GameObject posSellGo = Singleton<ObjectPool>.Instance.Get("Env", "SellPosRoot");
        swordSellPosProxy = Util.AddMissingComponent<SwordSellPosProxy>(posSellGo);
        // Materials and preloading come before InitMsg, so no handler can run before the roots and
        // pool entries exist.
        InitMatData();
        PreLoad();
        InitMsg();
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void Clear()
    {
        ClearMsg();
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    public void StartBattle()
    {

    }

    /// <summary>
    /// 游戏逻辑循环
    /// </summary>
    public void LateUpdate()
    {
        // Runs in LateUpdate, so views update after the frame's other Update work has changed
        // sword state.
        foreach(SwordItemView itemView in itemViewList)
        {
            itemView.OnUpdate();
        }

        foreach (SwordSellItemView itemView in itemSellList)
        {
            itemView.OnUpdate();
        }
    }
    #endregion

    #region 消息事件
    /// <summary>
    /// 初始消息
    /// </summary>
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.ClearSwordInfo, OnClearSwordInfo);
        Send.RegisterMsg(SendType.SwordInfoChange, OnSwordInfoChange);
        Send.RegisterMsg(SendType.AddWaitSellItem, OnAddWaitSellItem);
    }

    /// <summary>
    /// 移除消息
    /// </summary>
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.ClearSwordInfo, OnClearSwordInfo);
        Send.UnregisterMsg(SendType.SwordInfoChange, OnSwordInfoChange);
        Send.UnregisterMsg(SendType.AddWaitSellItem, OnAddWaitSellItem);
    }

    /// <summary>
    /// 剑信息改变
    /// </summary>
    /// <param name="_objs"></param>
    private void OnClearSwordInfo(object[] _objs)
    {
        SwordInfo info = (SwordInfo)_objs[0];
        // Clears every sell view showing this exact SwordInfo; sword views in itemViewList are
        // left untouched.
        foreach (SwordSellItemView sellItemView in itemSellList.Where(x => x.curSwordInfo == info))
        {
            sellItemView.ClearData();
        }
    }

    /// <summary>
    /// 准备出售的剑添加
    /// </summary>
    /// <param name="_objs"></param>
    private void OnAddWaitSellItem(object[] _objs)
    {
        SwordInfo itemInfo = (SwordInfo)_objs[0];

        SwordSellItemView showItemView = null;
        // First choice is the view already bound to this sword's SaveKey, so repeated messages for
        // one sword update a single view.
        foreach (SwordSellItemView wItem in itemSellList.Where(x => x.SaveKey == itemInfo.SaveKey))
        {
            showItemView = wItem;
            break;
        }

        if (showItemView == null)
        {
            string cloneName = "SwordSell(Clone)";
            // Second choice is an idle pooled view: its SaveKey is empty, it has no curSwordInfo,
            // and its name equals "SwordSell(Clone)".
            foreach (SwordSellItemView wItem in itemSellList.Where(x => x.SaveKey == ""&& x.curSwordInfo == null && x.name.Equals(cloneName)))
            {
                showItemView = wItem;
                break;
            }
        }

        if (showItemView == null)
        {
            // Last resort takes a new object from the pool under SwordSellViewRoot; it is
            // deactivated before the component is added and Init runs.
            GameObject itemGo = Singleton<ObjectPool>.Instance.Get("Sword", "SwordSell"
                                                                    , SwordSellViewRoot.transform);
            itemGo.SetActive(false);
            showItemView = Util.AddMissingComponent<SwordSellItemView>(itemGo);
            showItemView.Init();
            itemSellList.Add(showItemView);
        }
        // Reached on every path, so the chosen view always receives the new SwordInfo.
        showItemView.SetData(itemInfo);
    }

    /// <summary>
    /// 刀光颜色
    /// </summary>
    private void InitMatData()
    {
        swordMatList.Add(Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", "sword_color_1"));
        swordMatList.Add(Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", "sword_color_2"));
        swordMatList.Add(Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", "sword_color_3"));
        swordMatList.Add(Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", "sword_color_4"));
    }

    /// <summary>
    /// 预加载
    /// </summary>
    private void PreLoad()
    {
        // Get followed at once by Recycle places one Sword and one SwordSell object into the pool
        // before the first real request.
        GameObject goItem = Singleton<ObjectPool>.Instance.Get("Sword", "Sword", SwordViewRoot.transform);
        Singleton<ObjectPool>.Instance.Recycle(goItem);

        GameObject goItemSell = Singleton<ObjectPool>.Instance.Get("Sword", "SwordSell", SwordViewRoot.transform);
        Singleton<ObjectPool>.Instance.Recycle(goItemSell);
    }

    /// <summary>
    /// 剑信息改变
    /// </summary>
    /// <param name="_objs"></param>
    private void OnSwordInfoChange(object[] _objs)
    {
        RefreshList();
    }

    /// <summary>
    /// 大世界改变
    /// </summary>
    /// <param name="_objs"></param>
    private void OnWorldChange(object[] _objs)
    {
        // Every view is cleared before the rebuild, so views of the previous world that are not
        // matched again stay empty.
        foreach (SwordItemView itemView in itemViewList)
        {
            itemView.ClearData();
        }

        foreach (SwordSellItemView itemView in itemSellList)
        {
            itemView.ClearData();
        }
        // The sword list is rebuilt before the sell list; each uses its own view list, so the
        // order only affects which views are assigned first.
        RefreshList();
        RefreshWaitList();
    }

    /// <summary>
    /// 刷新等货列表
    /// </summary>
    private void RefreshWaitList()
    {
        int worldID = Singleton<WorldMgr>.Instance.CurWorldID;
        List<SwordInfo> swordInfoList = Singleton<SwordMgr>.Instance.GetSwordInfoList(worldID);
        for (int i = 0;i< swordInfoList.Count;i++)
        {
            SwordInfo itemInfo = swordInfoList[i];

            SwordSellItemView showItemView = null;
            // Only these three states get a sell view; swords in any other state are skipped and
            // leave their sell view as it was.
            if (itemInfo.CurSwordState == SwordState.MoveToSell
                || itemInfo.CurSwordState == SwordState.Sell
                || itemInfo.CurSwordState == SwordState.WaitSell)
            {
                foreach (SwordSellItemView wItem in itemSellList.Where(x => x.SaveKey == itemInfo.SaveKey))
                {
                    showItemView = wItem;
                    break;
                }

                if (showItemView == null)
                {
                    string cloneName = "SwordSell(Clone)";
                    // Same reuse rule as OnAddWaitSellItem: an empty SaveKey, no curSwordInfo and
                    // the pooled clone name.
                    foreach (SwordSellItemView wItem in itemSellList.Where(x => x.SaveKey == "" 
                                                                        && x.curSwordInfo == null 
                                                                        && x.name.Equals(cloneName)))
                    {
                        showItemView = wItem;
                        break;
                    }
                }

                if (showItemView == null)
                {
                    GameObject itemGo = Singleton<ObjectPool>.Instance.Get("Sword", "SwordSell",
                                                                            SwordSellViewRoot.transform);
                    itemGo.SetActive(false);
                    showItemView = Util.AddMissingComponent<SwordSellItemView>(itemGo);
                    showItemView.Init();
                    itemSellList.Add(showItemView);
                }
                showItemView.SetData(itemInfo);
            }
        }
    }

    /// <summary>
    /// 刷新列表
    /// </summary>
    private void RefreshList()
    {
        int worldID = Singleton<WorldMgr>.Instance.CurWorldID;
        List<SwordInfo> swordInfoList = Singleton<SwordMgr>.Instance.GetSwordInfoList(worldID);
        // A null list ends the refresh without touching existing views.
        if (swordInfoList == null) return;

        int listCount = swordInfoList.Count;
        for (int i = 0; i < listCount; i++)
        {
            SwordInfo itemInfo = swordInfoList[i];
            // Swords without a stage get no view, and any view they had keeps its old data.
            if (itemInfo.CurStageInfo == null)
                continue;

            SwordItemView showItemView = null;
            foreach (SwordItemView wItem in itemViewList.Where(x => x.SaveKey == itemInfo.SaveKey))
            {
                showItemView = wItem;
                break;
            }

            if (showItemView == null)
            {
                string cloneName = "Sword(Clone)";
                // Idle views are recognised by an empty SaveKey, a null curSwordInfo and the name
                // "Sword(Clone)", so the object's name must not be changed.
                foreach (SwordItemView wItem in itemViewList.Where(x => x.SaveKey == "" && x.curSwordInfo == null && x.name.Equals(cloneName)))
                {
                    showItemView = wItem;
                    break;
                }
            }

            if (showItemView == null)
            {
                GameObject itemGo = Singleton<ObjectPool>.Instance.Get("Sword", "Sword"
                                                                        , SwordViewRoot.transform);
                itemGo.SetActive(false);
                showItemView = Util.AddMissingComponent<SwordItemView>(itemGo);
                showItemView.Init();
                itemViewList.Add(showItemView);
            }
            showItemView.SetData(itemInfo);
        }
    }
    #endregion

    #region 工具方法
    /// <summary>
    /// 得到剑停放的位置
    /// </summary>
    /// <param name="waitParkID"></param>
    /// <param name="isSell"></param>
    /// <returns></returns>
    public Transform GetParkTran(int waitParkID,bool isSell)
    {
        // Sell requests ignore waitParkID and always get the last position. With four positions,
        // isSell gives index 3, and waitParkID 3 returns that same Transform.
        if (isSell)
        {
            return swordSellPosProxy.SwordSellPosList.Last();
        }
		// Indexes equal to or beyond Count, and the value -1, are logged and return null. With
		// Count 4, waitParkID 4 gives null and waitParkID 2 gives element 2.
		if (swordSellPosProxy.SwordSellPosList.Count <= waitParkID || waitParkID == -1)
		{
			Debug.LogError("waitParkID is wrong : " + waitParkID);
			return null;
		}
		return swordSellPosProxy.SwordSellPosList[waitParkID];
    }

    /// <summary>
    /// 得到剑的手
    /// </summary>
    /// <param name="swordInfo"></param>
    /// <returns></returns>
    public Transform GetHandTran(SwordInfo swordInfo)
    {
        // Returns the transform of the first sword view holding this SwordInfo, or null when none
        // does; sell views are not searched.
        foreach(SwordItemView itemView in itemViewList.Where(x=>x.curSwordInfo == swordInfo))
        {
            return itemView.transform;
        }
        return null;
    }
    #endregion
}
