/*
 * Owns the three bottom upgrades of every world, keyed by world ID and built by Init from the
 * world count. Lookups for a missing world log an error and return a default BottomDatas whose
 * fields are null. The manager also tries automatic upgrades in every world and turns the current
 * world's stage level into a camera move level.
 */
using System.Collections.Generic;
using UnityEngine;

public class BottomDataMgr : Singleton<BottomDataMgr> {

    // 底部可升级数量
    public const int BOTTOM_DATA_COUNT = 3;

    // 每个世界底部数据
    Dictionary<int, BottomDatas> datasDic = new Dictionary<int, BottomDatas>();

    #region 基本方法
    public void Init() {
        InitList();
        InitMsg();
    }

    public void Clear() {
        ClearMsg();
    }

    public void StartBattle() {

    }
    #endregion

    #region 消息注册
    public void InitMsg() {
    }

    public void ClearMsg() {
    }
    #endregion

    #region 初始化容器
    private void InitList() {

        // Entries exist only for IDs 0 to count − 1.
        int count = Singleton<WorldMgr>.Instance.GetWorldCount();

        for (int i = 0; i < count; i++) {
            BottomDatas datas = new BottomDatas();
            datas.speedData = new SpeedDataInfo(i);
            datas.priceData = new PriceDataInfo(i);
            datas.stageData = new StageDataInfo(i);
            datasDic[i] = datas;
        }
    }
    #endregion

    #region 得到属性数据
    public BottomDatas GetDatas(int worldID) {
        // An unknown ID returns this default struct with three null references, so callers must
        // check before use.
        BottomDatas datas = new BottomDatas();
        if (datasDic.ContainsKey(worldID)) {
            datas = datasDic[worldID];
        }
        else {
            Debug.LogErrorFormat("Can't get bottom data from {0}", worldID);
        }
        return datas;
    }

    public BottomDatas GetCurDatas() {
        return GetDatas(Singleton<WorldMgr>.Instance.CurWorldID);
    }

    #endregion            

    #region 某个世界内是否可以升级
    public bool IsCanUpgrade(int worldID) {
        if (datasDic.ContainsKey(worldID)) {
            BottomDatas datas = datasDic[worldID];
            // Stops at the first upgradable stat; an unknown world counts as not upgradable.
            if (datas.speedData.CanUpgrade() || datas.priceData.CanUpgrade() || datas.stageData.CanUpgrade()) {
                return true;
            }
        }

        return false;
    }

    public bool IsAnyUpgradeMax(int worldID) {
        if (datasDic.ContainsKey(worldID)) {
            BottomDatas datas = datasDic[worldID];
            if (datas.speedData.IsMax() || datas.priceData.IsMax() || datas.stageData.IsMax()) {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region 自动升级底部数据
    public void AutoRunData() {
        foreach (var item in datasDic) {
            BottomDatas datas = item.Value;
            // Order matters: stage is tried first, then speed, then price, and each purchase
            // spends gold before the next check. TryUpgrade skips every world except the current
            // one.
            datas.stageData.TryUpgrade();
            datas.speedData.TryUpgrade();
            datas.priceData.TryUpgrade();
        }
    }
    #endregion

    // 得到升级等级
    public int GetStageMoveLevel() {
        var stageInfo = Singleton<BottomDataMgr>.Instance.GetCurDatas().stageData;

        int moveLevel = 0;
        // Guards against the null stageData of the default struct returned for a missing world.
        if (stageInfo == null) {
            return moveLevel;
        }

        int level = stageInfo.DataLevel;
        // Steps at levels 1, 4, 9 and 16, e.g. level 3 gives 1, level 9 gives 3 and level 20 gives
        // 4. The result indexes CameraProxy's position lists.
        if (level <= 0) {
            moveLevel = 0;
        }
        else if (level < 4) {
            moveLevel = 1;
        }
        else if (level < 9) {
            moveLevel = 2;
        }
        else if(level < 16) {
            moveLevel = 3;
        }
        else {
            moveLevel = 4;
        }

        return moveLevel;
    }
}

/// <summary>
/// 工厂数据信息
/// </summary>
public struct BottomDatas {
    /// <summary>
    /// The struct is copied on return, but these fields are class references, so changes made
    /// through a copy reach the shared objects.
    /// </summary>
    public SpeedDataInfo speedData;
    public PriceDataInfo priceData;
    public StageDataInfo stageData;
}
