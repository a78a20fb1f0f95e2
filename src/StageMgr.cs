/*
 * Builds, for every world, a fixed list of 30 stage objects whose kind follows index bands, then
 * ticks them every frame and answers message-bus events about them. Init must run first: it loads
 * the saved wait flag and builds the lists, which also assigns skins and sends SkinIndexChange.
 * Only then does it register the handlers, which Clear removes again. Clicks go to a stage of the
 * current world by SaveKey, and a stage-data level change refreshes that world's stage states and
 * may open a new-stage window. The public helpers turn bottom data, bonus and player values into
 * speed and earning figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageMgr : Singleton<StageMgr> {
    /// <summary>
    /// Number of stages InitList builds per world; GetStageType assigns a kind to each index from 0
    /// to 29.
    /// </summary>
    private const int STAGE_COUNT = 30;
    public const int MAX_STAGE_COUNT = 4;
    public const float CLICK_TIME = 0.5f;
    private const float BASE_EARN = 45;
    private const float BASE_EARN_LOWER = 21.15f;

    /// <summary>
    /// Filled once by InitList; each list keeps stages in build order, so position j is the stage
    /// built with j as its second constructor argument.
    /// </summary>
    private Dictionary<int, List<IStageInfo>> IStageInfoDic = new Dictionary<int, List<IStageInfo>>();  
    // 键为世界索引 值为这个世界里的所有挖矿地点
    private bool m_firstWait;
    /// <summary>
    /// The setter writes through to LocalSave, while Init assigns the field directly so loading
    /// does not save again; a save without the key reads as true.
    /// </summary>
    public bool FirstWait
    {
        get { return m_firstWait; }
        set
        {
            m_firstWait = value;
            LocalSave.SetBool(FIRST_WAIT,value);
        }
    }

    private string FIRST_WAIT = "FIRST_WAIT_STAGE";
    /// <summary>
    /// InitList already calls the world and bottom-data managers, and handlers are registered only
    /// after every world has its list.
    /// </summary>
    public void Init()
    {
        m_firstWait = LocalSave.GetBool(FIRST_WAIT,true);
        InitList();
        InitMsg();
    }

    

    public void Clear() {
        ClearMsg();
    }
    
    /*
     * 开始游戏时执行
     */
    public void StartBattle()
    {
        RefreshSkin();
    }

    /// <summary>
    /// Ticks stages of every world, not only the current one; each stage's OnUpdate decides whether
    /// it advances, and Sharpen-style stages stop while locked.
    /// </summary>
    public void Update()
    {
        // 遍历所有的世界
        foreach (KeyValuePair<int, List<IStageInfo>> kvp in IStageInfoDic) {
            // 遍历这个世界里的所有挖矿地点 更新他们
            foreach (IStageInfo stageInfo in kvp.Value) {
                stageInfo.OnUpdate();
            }
        }
    }

    public void InitMsg() {
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.TryClickStage, OnTryClickStage);
        Send.RegisterMsg(SendType.UnlockNewSkin, OnUnlockNewSkin);
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
    }

    public void ClearMsg() {
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.TryClickStage, OnTryClickStage);
        Send.UnregisterMsg(SendType.UnlockNewSkin, OnUnlockNewSkin);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
    }
    
    /// <summary>
    /// The payload is the stage's SaveKey. Only the current world's list is searched, and a key
    /// with no match logs an error and does nothing.
    /// </summary>
    private void OnTryClickStage(object[] _objs) {
        string saveKey = (string) _objs[0];
        int _worldID = Singleton<WorldMgr>.Instance.CurWorldID;
        IStageInfo stageInfo = GetIStageInfoList(_worldID).Find(
            delegate(IStageInfo x) {
                return x.SaveKey == saveKey;
            }
        );
        if (stageInfo == null) {
            Debug.LogError("Stage is null!");
            return;
        }

        stageInfo.ClickStage();
    }

    /// <summary>
    /// True when at least one Forge stage of the world reports IsStopHand; the loop only sets the
    /// flag for each match.
    /// </summary>
    public bool HaveStopForge(int worldID) {
        bool _have = false;
        foreach (StageForgeInfo stageForgeInfo in GetStageForgeInfoList(worldID).Where(x => x.IsStopHand)) {
            _have = true;
        }
        return _have;
    }
    
    private void OnUnlockNewSkin(object[] _objs) {
        RefreshSkin();
    }

    private void OnWorldChange(object[] _objs) {
        Refresh(Singleton<WorldMgr>.Instance.CurWorldID);
        RefreshSkin();
    }
    
    /// <summary>
    /// The payload is the world ID, then the DataType. Only Stage changes are handled, and they
    /// refresh that world, which need not be the current one.
    /// </summary>
    private void OnBottomDataChange(object[] _objs) {
        int _worldID = (int) _objs[0];
        DataType _dataType = (DataType) _objs[1];

        if (_dataType == DataType.Stage) {
            Refresh(_worldID);
            
            BottomDataInfo stageData = Singleton<BottomDataMgr>.Instance.GetDatas(_worldID).stageData;
            // The trigger levels 4, 9, 12 and 16 equal the first indices of the Sharpen, Quench,
            // Stone and Fire bands in GetStageType, and window indices 1 to 4 equal those kinds'
            // codes there.
            if (stageData.DataLevel == 4) {
                OpenNewWin(1);
            } else if (stageData.DataLevel == 9) {
                OpenNewWin(2);
            } else if (stageData.DataLevel == 12) {
                OpenNewWin(3);
            } else if (stageData.DataLevel == 16) {
                OpenNewWin(4);
            }
        }        
    }

    private void OpenNewWin(int index) {
        Singleton<WindowMgr>.Instance.OpenWindow<NewStageWindow>();
        BaseWindowWrapper<NewStageWindow>.Instance.SetData($"stage_{index}");
    }

    // 初始化所有差价和 所有阶段
    private void InitList() {
        // For each world from 0 to count-1 it builds 30 stages sharing that world's stage data.
        // For example, j = 10 falls in the 9..11 band, which is code 2, so a StageQuenchInfo with
        // sword index 10 is added.
        int _worldCount = Singleton<WorldMgr>.Instance.GetWorldCount();
        for (int i = 0; i < _worldCount; i++) {

            BottomDataInfo stageData = Singleton<BottomDataMgr>.Instance.GetDatas(i).stageData;
            List<IStageInfo> stageList = new List<IStageInfo>();
            int swordIndex = 0;
            for (int j = 0; j < STAGE_COUNT; j++) {
                // GetStageType only yields 0 to 4, so every j adds exactly one stage and list
                // position stays equal to j.
                switch (GetStageType(j)) {
                    case 0:
                        stageList.Add(new StageForgeInfo(i, j, swordIndex, stageData));
                        break;
                    case 1:
                        stageList.Add(new StageSharpenInfo(i, j, swordIndex, stageData));
                        break;
                    case 2:
                        stageList.Add(new StageQuenchInfo(i, j, swordIndex, stageData));
                        break;
                    case 3:
                        stageList.Add(new StageStoneInfo(i, j, swordIndex, stageData));
                        break;
                    case 4:
                        stageList.Add(new StageFireInfo(i, j, swordIndex, stageData));
                        break;
                }

                // The sword index cycles 0..13, so positions 0, 14 and 28 all get sword 0.
                swordIndex++;
                if (swordIndex >= 14) {
                    swordIndex = 0;
                }
            }

            IStageInfoDic[i] = stageList;
        }
        
        RefreshSkin();
    }

    /// <summary>
    /// The bands are 0-3 Forge, 4-8 Sharpen, 9-11 Quench, 12-15 Stone, 16-19 Fire, 20-24 Forge, 25
    /// Quench, 26 Sharpen, 27 Fire and 28 Stone, and anything from 29 up falls through to Quench.
    /// Over 30 stages that gives 9 Forge, 6 Sharpen, 5 Quench, 5 Stone and 5 Fire.
    /// </summary>
    private int GetStageType(int index) {
        if (index < 4) {
            return 0;
        }else if (index < 9) {
            return 1;
        }else if (index < 12) {
            return 2;
        }else if (index < 16) {
            return 3;
        }else if (index < 20) {
            return 4;
        }else if (index < 25) {
            return 0;
        }else if (index < 26) {
            return 2;
        }else if (index < 27) {
            return 1;
        }else if (index < 28) {
            return 4;
        }else if (index < 29) {
            return 3;
        }

        return 2;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy; an unknown world logs an error and returns null.
    /// </summary>
    public List<IStageInfo> GetIStageInfoList(int worldID) {
        if (!IStageInfoDic.ContainsKey(worldID)) {
            Debug.LogError("StageInfoDic not contains key : " + worldID);
            return null;
        }

        return IStageInfoDic[worldID];
    }

    /// <summary>
    /// Builds a new list on every call; the cast assumes every stage reporting the Forge type is a
    /// StageForgeInfo.
    /// </summary>
    public List<StageForgeInfo> GetStageForgeInfoList(int worldID) {   
        if (!IStageInfoDic.ContainsKey(worldID)) {
            Debug.LogError("StageInfoDic not contains key : " + worldID);
            return null;
        }

        var iStageInfoList = IStageInfoDic[worldID];
        List<StageForgeInfo> _infoList = new List<StageForgeInfo>();
        foreach (IStageInfo stageInfo in iStageInfoList.Where(x=>x.CurStageType == StageType.Forge)) {
            _infoList.Add((StageForgeInfo)stageInfo);
        }

        return _infoList;
    }

    public List<IStageInfo> GetStagesList(StageType stageType, int worldID) {
        if (!IStageInfoDic.ContainsKey(worldID)) {
            Debug.LogError("StageInfoDic not contains key : " + worldID);
            return null;
        }
        var iStageInfoList = IStageInfoDic[worldID];
        List<IStageInfo> _infoList = new List<IStageInfo>();
        foreach (IStageInfo stageInfo in iStageInfoList.Where(x=>x.CurStageType == stageType)) {
            _infoList.Add(stageInfo);
        }

        return _infoList;
    }

    // 刷新点击倍数
    private void Refresh(int worldID) {
        // 遍历所有阶段 刷新倍数
        foreach (IStageInfo stageInfo in GetIStageInfoList(worldID)) {
            stageInfo.RefreshState(false);
        }
    }

    // 获得最大的点击倍数 也就是第一个阶段的倍数
    public float GetMaxStageCount(int _stationID) {
        return Singleton<BottomDataMgr>.Instance.GetDatas(_stationID).stageData.GetAttribute();
    }

    public float GetMinuteEarnTimes(int worldID) {
        float _secondsPerMinute = 60;
        float _time = 15;   // 一次挖矿流程时间

        // Example: a stage attribute of 3 and a global speed of 2 give 3 * 60 * 2 / 15 = 24.
        return GetMaxStageCount(worldID) * _secondsPerMinute * GetGlobalSpeed(worldID) / _time;
    }

    // 获得全局速度
    public float GetGlobalSpeed(int stationID) {
        float _dataSpeed = Singleton<BottomDataMgr>.Instance.GetDatas(stationID).speedData.GetAttribute();
        float _bonusSpeed = Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.Speed);
        float _clickSpeed = Singleton<PlayerMgr>.Instance.GetClickSpeed(true);

        return _dataSpeed * _bonusSpeed * _clickSpeed;
    }

    // 刷新皮肤ID
    private void RefreshSkin() {
        List<SkinInfo> _skinSortInfoList = Singleton<SkinMgr>.Instance.GetUnlockSkin();

        foreach (KeyValuePair<int,List<IStageInfo>> kvp in IStageInfoDic) {
            var iStageInfoList = kvp.Value;
        
            for (int i = 0; i < iStageInfoList.Count; i++) {
                if (i >= _skinSortInfoList.Count) break;
                iStageInfoList[i].SkinIndex = _skinSortInfoList[i].CurRefSkin.SkinID;
            }
        }
        
        Send.SendMsg(SendType.SkinIndexChange);
    }

    public bool IsManual(int worldID) {
        // Example: an attribute of 4 returns true, while 4.5 or 5 returns false.
        float count = Singleton<BottomDataMgr>.Instance.GetDatas(worldID).stageData.GetAttribute();
        // 手动模式
        if (count > MAX_STAGE_COUNT) {
            return false;    
        }
        return true;
    }

    public BigNumber GetBaseEarn( int worldID) {
        BottomDatas _bottomDatas = Singleton<BottomDataMgr>.Instance.GetDatas(worldID);
        float count = _bottomDatas.priceData.GetAttribute();
        // A stage attribute of at most 2 selects the higher base. For example, a price attribute
        // of 3 gives 45 * 3 = 135 here and 21.15 * 3 = 63.45 otherwise.
        if (_bottomDatas.stageData.GetAttribute() <= 2) {
            return new BigNumber(BASE_EARN).Times(count);
        }
        else
        {
            return new BigNumber(BASE_EARN_LOWER).Times(count);
        }
    }
}
