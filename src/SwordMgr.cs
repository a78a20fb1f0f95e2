/*
 * Keeps per-world sword registries and moves swords between them through message handlers that
 * InitMsg registers. swordDic holds every SwordInfo of a world, WaitSellDic the ones queued for
 * sale, and waitParkDic the free park ids. CreateSword reuses an idle SwordInfo or makes one.
 * Other handlers find swords by stage or customer, then send them to sell, assign park ids as
 * swords join the wait list, and reclaim ids when customers buy. Init must run before any handler,
 * since it fills the park pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SwordMgr : Singleton<SwordMgr>
{
    /// <summary>
    /// No code here removes entries; a cleared SwordInfo stays listed and CreateSword reuses it.
    /// </summary>
    private Dictionary<int, List<SwordInfo>> swordDic = new Dictionary<int, List<SwordInfo>>();
    private Dictionary<int, List<SwordInfo>> WaitSellDic = new Dictionary<int, List<SwordInfo>>();

    /// <summary>
    /// Free park ids per world; the lowest is taken first, and ids return when swords are sold.
    /// </summary>
    private Dictionary<int, List<int>> waitParkDic = new Dictionary<int, List<int>>();
    public Transform SwordInfoRoot;
    /// <summary>
    /// Serves both as the park ids per world (0 to 31) and as the IsFull threshold.
    /// </summary>
    public const int MAX_SHOW_SELL_COUNT = 32;
    public const float MOVE_SHOW_TIME = 0.5f;
    /// <summary>
    /// Seconds per unit of distance at global speed 1 in TryMove.
    /// </summary>
    public const float MOVE_WAIT_TIME = 0.047f;

    private long saveIndex = 0;
    private const long MAX_INDEX = 100000000000000;//10^14
    /// <summary>
    /// Wraps to 0 once a value passes 10^14, so an increment to 10^14 + 1 restarts numbering at 0.
    /// </summary>
    public long SaveIndex
    {
        get
        {
            return saveIndex;
        }
        set
        {
            if (value > MAX_INDEX)
            {
                value = 0;
            }
            saveIndex = value;
        }
    }


    private const float SWORD_CLICK_MUL = 0.1f;
    /// <summary>
    /// World ids are assumed to run from 0 to count - 1, since those are the keys given park pools.
    /// </summary>
    public void Init()
    {
        SwordInfoRoot = new GameObject("SowrdInfoRoot").transform;

        for (int i = 0; i < Singleton<WorldMgr>.Instance.GetWorldCount(); i++)
        {
            List<int> tempParkIDList = new List<int>();
            for (int j = 0; j < MAX_SHOW_SELL_COUNT; j++)
            {
                tempParkIDList.Add(j);
            }

            waitParkDic[i] = tempParkIDList;
        }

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
        Send.RegisterMsg(SendType.RemoveWaitSellSowrd, OnRemoveWaitSellSword);
        Send.RegisterMsg(SendType.CustomerInfoClear, OnCustomerInfoClear);
        Send.RegisterMsg(SendType.AddWaitSellSowrd, OnAddWaitSellSword);
        Send.RegisterMsg(SendType.MoveSwordToSell, OnMoveSwordToSell);
        Send.RegisterMsg(SendType.SetSwordParent, OnSetSwordParent);
        Send.RegisterMsg(SendType.SellClickSword, OnSellClickSword);
        Send.RegisterMsg(SendType.CreateSword, OnCreateSword);

    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.RemoveWaitSellSowrd, OnRemoveWaitSellSword);
        Send.UnregisterMsg(SendType.CustomerInfoClear, OnCustomerInfoClear);
        Send.UnregisterMsg(SendType.AddWaitSellSowrd, OnAddWaitSellSword);

        Send.UnregisterMsg(SendType.MoveSwordToSell, OnMoveSwordToSell);
        Send.UnregisterMsg(SendType.SetSwordParent, OnSetSwordParent);
        Send.UnregisterMsg(SendType.SellClickSword, OnSellClickSword);
        Send.UnregisterMsg(SendType.CreateSword, OnCreateSword);

    }




    /// <summary>
    /// Pays a tenth of the first matching sword's earnings: an earn of 500 adds 50 gold. The effect
    /// is keyed by the stage's save key.
    /// </summary>
    private void OnSellClickSword(object[] _objs)
    {
        IStageInfo stageInfo = (IStageInfo)_objs[0];
        int worldID = stageInfo.WorldID;
        List<SwordInfo> list = GetSwordInfoList(worldID);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].CurStageInfo == stageInfo)
            {
                SwordInfo tempSwordInfo = list[i];
                BigNumber clickGold = Singleton<SwordMgr>.Instance.GetEarn(tempSwordInfo).Times(SWORD_CLICK_MUL);
                int skinID = tempSwordInfo.SkinIndex;
                Singleton<CurrencyMgr>.Instance.AddGold(clickGold, GoldType.Gold);
                Send.SendMsg(SendType.CreateStageGoldEffect, tempSwordInfo.CurStageInfo.SaveKey, clickGold, skinID);
                break;
            }
        }
    }




    /// <summary>
    /// Every sword bought by that customer is reset; ClearData does not change swordDic, so the
    /// lazy query stays valid while it runs.
    /// </summary>
    private void OnCustomerInfoClear(object[] _objs)
    {
        CustomerInfo customerInfo = _objs[0] as CustomerInfo;
        var list = GetSwordInfoList(customerInfo.WorldID).Where(x => x.CurCustomerInfo == customerInfo);
        foreach (var info in list)
        {
            info.ClearData();
        }
    }




    /// <summary>
    /// Expects the stage in _objs[0] and the sell flag in _objs[1]; only the first sword on that
    /// stage is moved.
    /// </summary>
    private void OnMoveSwordToSell(object[] _objs)
    {
        IStageInfo stageInfo = _objs[0] as IStageInfo;
        bool sell = (bool)_objs[1];
        int worldID = stageInfo.WorldID;
        List<SwordInfo> list = GetSwordInfoList(worldID);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].CurStageInfo == stageInfo)
            {
                list[i].MoveToSell(sell);
                break;
            }
        }
    }




    /// <summary>
    /// Sells sellCount swords from the end of the customer's list: with [A, B, C] and a count of 2,
    /// C gets slot 0 and hand 0, then B gets slot 1 and hand 1. Counts beyond the list are skipped.
    /// Each sold sword gives back its park id and leaves the wait list.
    /// </summary>
    private void OnRemoveWaitSellSword(object[] _objs)
    {
        CustomerInfo customerInfo = (CustomerInfo)_objs[0];
        int sellCount = (int)_objs[1];
        List<Transform> swordTranList = _objs[2] as List<Transform>;

        int worldID = customerInfo.WorldID;
        // A copy, so removing sold swords does not change the customer's own list.
        List<SwordInfo> tempSwordInfoList = new List<SwordInfo>(customerInfo.swordInfoList);
        List<SwordInfo> waitSwordList = GetWaitSwordInfoList(worldID);

        for (int i = 0; i < sellCount; i++)
        {
            if (tempSwordInfoList.Count <= 0)
            {
                continue;
            }

            int tempIndex = tempSwordInfoList.Count - 1;
            SwordInfo tempSwordInfo = tempSwordInfoList[tempIndex];
            if (swordTranList == null || swordTranList.Count <= 0)
            {
                tempSwordInfo.Sell(customerInfo, null, i);
            }
            else
            {
                tempSwordInfo.Sell(customerInfo, swordTranList[i], i);
            }

            List<int> parkIDList = GetWaitParkInfoList(worldID);
            parkIDList.Add(tempSwordInfo.waitParkID);
            waitParkDic[worldID] = parkIDList;
            if (waitSwordList.Contains(tempSwordInfo))
            {
                waitSwordList.Remove(tempSwordInfo);
            }
            tempSwordInfoList.Remove(tempSwordInfo);
        }
    }

    /// <summary>
    /// With no free park the sword is cleared. Otherwise the pool is sorted and the lowest id
    /// taken, so from [5, 2, 9] the sword gets 2. The id is taken and TryMove runs even when the
    /// sword was already listed.
    /// </summary>
    private void OnAddWaitSellSword(object[] _objs)
    {
        SwordInfo _swordInfo = (SwordInfo)_objs[0];
        int worldID = _swordInfo.WorldID;
        List<SwordInfo> tempList = GetWaitSwordInfoList(worldID);
        List<int> parkList = GetWaitParkInfoList(worldID);
        if (parkList.Count <= 0)
        {
            _swordInfo.ClearData();
            return;
        }
        parkList.Sort();
        int waitParkID = parkList[0];
        if (waitParkID == -1)
        {
            Debug.LogError("Park ID = -1");
        }
        _swordInfo.waitParkID = waitParkID;
        parkList.Remove(waitParkID);
        if (!tempList.Contains(_swordInfo))
        {
            tempList.Add(_swordInfo);
            // Writing back is needed because the getters return a fresh, unstored list for a world
            // not yet in the dictionary.
            WaitSellDic[worldID] = tempList;
            waitParkDic[worldID] = parkList;
            if (worldID == Singleton<WorldMgr>.Instance.CurWorldID)
            {
                Send.SendMsg(SendType.AddWaitSellItem, _swordInfo);
            }
        }
        else
        {
            Debug.LogError("swordList already contain swordInfo!");
        }
        _swordInfo.TryMove();
    }

    private void OnCreateSword(object[] _objs)
    {
        IStageInfo stageInfo = (IStageInfo)_objs[0];
        CreateSword(stageInfo.WorldID, stageInfo);
    }

    private void OnSetSwordParent(object[] _objs)
    {
        IStageInfo stageInfo = (IStageInfo)_objs[0];
        Transform tran = (Transform)_objs[1];
        int worldID = stageInfo.WorldID;
        var list = GetSwordInfoList(worldID).Where(x => x.CurStageInfo == stageInfo);
        foreach (var info in list)
        {
            info.SetSwordParent(tran);
        }
    }







    /// <summary>
    /// Reuses the first sword that is in None with no stage, or else appends a new one. Keys look
    /// like "Sword_1_42" for world 1 at index 42. ResetStageParent is sent for every world, but
    /// SwordInfoChange only for the current one.
    /// </summary>
    private void CreateSword(int worldID, IStageInfo stageInfo)
    {
        List<SwordInfo> tempList = GetSwordInfoList(worldID);
        SwordInfo _swordInfo = null;
        foreach (var info in tempList.Where(x => x.CurSwordState == SwordState.None && x.CurStageInfo == null))
        {
            _swordInfo = info;
            break;
        }
        if (_swordInfo == null)
        {
            _swordInfo = new SwordInfo(worldID);

            tempList.Add(_swordInfo);
        }

        string saveKey = string.Format("Sword_{0}_{1}", worldID, SaveIndex);
        SaveIndex++;
        _swordInfo.SetData(stageInfo, saveKey);

        swordDic[worldID] = tempList;
        if (worldID == Singleton<WorldMgr>.Instance.CurWorldID)
        {
            Send.SendMsg(SendType.SwordInfoChange);
        }
        Send.SendMsg(SendType.ResetStageParent, stageInfo);
    }




    /// <summary>
    /// A missing world yields a new empty list that is not stored, so callers that add to it must
    /// write it back.
    /// </summary>
    public List<SwordInfo> GetSwordInfoList(int worldID)
    {
        List<SwordInfo> tempSwordList = new List<SwordInfo>();
        if (!swordDic.ContainsKey(worldID))
        {
            return tempSwordList;
        }
        tempSwordList = swordDic[worldID];
        return tempSwordList;
    }



    public List<SwordInfo> GetWaitSwordInfoList(int worldID)
    {
        List<SwordInfo> tempSwordList = new List<SwordInfo>();
        if (!WaitSellDic.ContainsKey(worldID))
        {
            return tempSwordList;
        }
        tempSwordList = WaitSellDic[worldID];
        return tempSwordList;
    }

    public List<int> GetWaitParkInfoList(int worldID)
    {
        List<int> tempParkList = new List<int>();
        if (!waitParkDic.ContainsKey(worldID))
        {
            return tempParkList;
        }
        tempParkList = waitParkDic[worldID];
        return tempParkList;
    }







    public int GetWaitSwordCount(int worldID)
    {
        return GetWaitSwordInfoList(worldID).Count;
    }


    /// <summary>
    /// 出售栏是否已满
    /// </summary>
    /// <returns></returns>
    public bool IsFull(int worldID)
    {
        return GetWaitSwordCount(worldID) >= MAX_SHOW_SELL_COUNT;
    }




    /// <summary>
    /// 是否有卖剑
    /// </summary>
    /// <returns></returns>
    public List<SwordInfo> GetWaitSellSwords(int worldID)
    {

        List<SwordInfo> tempSwordList = GetWaitSwordInfoList(worldID);
        List<SwordInfo> sellSwordList = new List<SwordInfo>();
        foreach (var info in tempSwordList.Where(x => x.CurSwordState == SwordState.WaitSell))
        {
            sellSwordList.Add(info);
        }
        return sellSwordList;
    }




    /// <summary>
    /// Earn = base × 1000^worldID × gold bonus × boost × skin multiplier. The skin multiplier is 1
    /// plus the value of the first matching skin item, so a value of 0.5 gives 1.5. World 2 scales
    /// the base by 10^6.
    /// </summary>
    public BigNumber GetEarn(SwordInfo curSwordInfo)
    {
        float skinMul=1;
        int worldID = curSwordInfo.WorldID;

        if (curSwordInfo != null && curSwordInfo.SkinIndex != -1)
        {
            var list = Singleton<SkinMgr>.Instance.itemInfoList.Where(x => x.CurRefSkin.SkinID == curSwordInfo.SkinIndex);
            foreach (var info in list)
            {
                skinMul += info.GetValue();
                break;
            }
        }
        int worldMul = 1000;

        Singleton<BottomDataMgr>.Instance.GetDatas(worldID);
        float goldBuffVal = Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.Gold);
        float boostMul = Singleton<BonusMgr>.Instance.BoostInfo.GetGlobalValue();

        BigNumber tempBase = Singleton<StageMgr>.Instance.GetBaseEarn(worldID);
        tempBase.Times(ToolMgr.Pow(worldMul, worldID));
        tempBase.Times(goldBuffVal * boostMul);
        tempBase.Times(skinMul);

        return tempBase;
    }

}
