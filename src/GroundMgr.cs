/*
 * Shows the ground scene for the current world. Init takes the ground root from the object pool,
 * finds its shadow, sell table, count and price texts, gold anchor and floor children, and then
 * subscribes to six messages. StartBattle, the WorldChange handler and the BottomDataChange
 * handler update the price label and the shown floor for the current world. The queue and
 * waiting-customer messages refresh only the count text, and only when their world ID matches.
 * Clear unsubscribes the same six handlers. Init must run first, because every other method reads
 * the fields it fills.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class GroundMgr : Singleton<GroundMgr>
{
    GameObject GroundGo;
    GameObject shadowGO;
    GameObject SellGO;
    private List<FloorProxy> floorProxyList = new List<FloorProxy>();
    private TMPro.TextMeshPro txtCount;
    private TMPro.TextMeshPro txtPrice;
    private Transform goldTR;
    private const int CHANGE_FLOOR_LEVEL = 9;
    public void Init()
    {
        GroundGo = ObjectPool.Instance.Get("Env",  "GroundRoot",false);
        shadowGO = Util.GetChildControl<Transform>(GroundGo, "Shadow").gameObject;
        SellGO = Util.GetChildControl<Transform>(GroundGo, "Sell").gameObject;
        txtCount = Util.GetChildControl<TMPro.TextMeshPro>(GroundGo, "txtCount");
        txtPrice = Util.GetChildControl<TMPro.TextMeshPro>(GroundGo, "Sell/Table/txtPrice");
        goldTR= Util.GetChildControl<Transform>(GroundGo, "GoldPos");
        Transform parentTR = Util.GetChildControl<Transform>(GroundGo, "Floor");
        // SetFloor picks floors by their index in this list, so the order in which
        // GetComponentsInChildren finds the FloorProxy children decides which floor each world
        // shows.
        floorProxyList = parentTR.GetComponentsInChildren<FloorProxy>().ToList();
        for (int i = 0; i < floorProxyList.Count; i++)
        {
            floorProxyList[i].Init();
        }
        // Subscribing comes after all the lookups, so a handler never runs against fields that are
        // still unset.
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {
        Refresh();
        SetFloor();
        SetGoldTipSize();
        SetSellState(WorldMgr.Instance.GetCurrentWorldInfo().ShowNearView);
        // The label shows a dollar sign followed by the current world's base earning, formatted by
        // To3LengthString.
        txtPrice.text = "$" + StageMgr.Instance.GetBaseEarn(WorldMgr.Instance.CurWorldID).To3LengthString();
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.QueueInfoChange, OnQueueInfoChange);
        Send.RegisterMsg(SendType.CreateGoldEffect, OnCreateGoldEffect);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.ShowNearViewChange, OnShowNearViewChange);
        Send.RegisterMsg(SendType.WaitCustomerChange, OnWaitCustomerChange);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.QueueInfoChange, OnQueueInfoChange);
        Send.UnregisterMsg(SendType.CreateGoldEffect, OnCreateGoldEffect);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.ShowNearViewChange, OnShowNearViewChange);
        Send.UnregisterMsg(SendType.WaitCustomerChange, OnWaitCustomerChange);
    }
    private void OnShowNearViewChange(object[] _objs)
    {
        bool showNearView = (bool)_objs[0];
        SetSellState(showNearView);
    }
    private void OnBottomDataChange(object[] _objs)
    {
        txtPrice.text = "$" + StageMgr.Instance.GetBaseEarn(WorldMgr.Instance.CurWorldID).To3LengthString();
        SetFloor();
        SetGoldTipSize();
    }

    /// <summary>
    /// _objs[0] is the amount and _objs[1] a list of ints, and both go to EarnProxy. The coin
    /// particle and the pooled txtEarn object are both placed with goldTR, so the scale that
    /// SetGoldTipSize gives goldTR also sizes them.
    /// </summary>
    private void OnCreateGoldEffect(object[] _objs)
    {
        BigNumber num = (BigNumber)_objs[0];
        List<int> list = (List<int>)_objs[1];
        GameObject go = ParticleMgr.Instance.CreateParticle(ParticleType.coin, goldTR, Vector3.zero);
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one*0.4f;
        EarnProxy view = ObjectPool.Instance.Get("Env","txtEarn", goldTR, false).AddMissingComponent<EarnProxy>();
        view.SetData(num, list);
    }

    /// <summary>
    /// Queue changes in other worlds are ignored here. OnWorldChange calls Refresh when the player
    /// switches world, so the count is still current then.
    /// </summary>
    private void OnQueueInfoChange(object[] _objs)
    {
        int id = (int)_objs[0];
        if (id == WorldMgr.Instance.CurWorldID)
        {
            Refresh();
        }
    }

    private void OnWaitCustomerChange(object[] _objs)
    {
        int id = (int)_objs[0];
        if (id == WorldMgr.Instance.CurWorldID)
        {
            Refresh();
        }
    }

    private void OnWorldChange(object[] _objs)
    {
        txtPrice.text = "$" + StageMgr.Instance.GetBaseEarn(WorldMgr.Instance.CurWorldID).To3LengthString();
        Refresh();
        SetFloor();
        SetSellState(WorldMgr.Instance.GetCurrentWorldInfo().ShowNearView);
    }

    private void Refresh()
    {
        int curWorldID = WorldMgr.Instance.CurWorldID;
        txtCount.text = CustomerMgr.Instance.GetQueueDes(curWorldID);
    }

    private void SetFloor()
    {
        int curWorldID = WorldMgr.Instance.CurWorldID;
        // This only logs. With a single floor in worlds 1 or 3, the loop below hides that floor
        // and shows nothing.
        if (floorProxyList.Count < 2)
        {
            Debug.LogError("Floor count is wrong : "+floorProxyList.Count);
        }
        // Stage attribute above CHANGE_FLOOR_LEVEL switches the shown floor to its level 1 look;
        // CHANGE_FLOOR_LEVEL or less keeps level 0.
        int level = BottomDataMgr.Instance.GetCurDatas().stageData.GetAttribute() > CHANGE_FLOOR_LEVEL ? 1 : 0;
        int stageFloor;
        // Worlds 1 and 3 show floor index 1, and every other world shows index 0. For example,
        // world 2 shows floor 0 and hides floor 1.
        if (curWorldID == 1 || curWorldID == 3)
        {
            stageFloor = 1;
        }
        else
        {
            stageFloor = 0;
        }
        for (int i = 0; i < floorProxyList.Count; i++)
        {
            if (i == stageFloor)
            {
                floorProxyList[i].Show(level);
            }
            else
            {
                floorProxyList[i].Hide();
            }
        }
    }

    private void SetGoldTipSize()
    {
        // Move level 2 scales the gold anchor to 1.5, level 3 to 1.75 and any level above 3 to
        // 2.25. Levels 0 and 1, or anything lower, keep scale 1.
        int moveLevel = BottomDataMgr.Instance.GetStageMoveLevel();
        if (moveLevel == 2)
        {
            goldTR.localScale = Vector3.one * 1.5f;
        }
        else if (moveLevel == 3)
        {
            goldTR.localScale = Vector3.one * 1.75f;
        }
        else if (moveLevel > 3)
        {
            goldTR.localScale = Vector3.one * 2.25f;
        }
        else
        {
            goldTR.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// A true argument deactivates both the shadow and the sell table, so a world whose
    /// ShowNearView is true shows neither.
    /// </summary>
    private void SetSellState(bool hide)
    {
        shadowGO.SetActiveExten(!hide);
        SellGO.SetActiveExten(!hide);
    }
}
