/*
 * Keeps one item view per unlocked stage of the current world, found or created in RefreshList and
 * placed at its stage's park slot, and ticks every view in LateUpdate. Init loads the park root
 * and two human materials from the object pool, builds the list, then registers handlers that
 * Clear removes. Bus messages reach views by SaveKey or by stage reference. A world change clears
 * every view and rebinds freed ones to the new world's stages before skins and parking are
 * refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 挖矿阶段
public class StageView : Singleton<StageView>
{
    // 挖矿车节点
    private ParkPosView parkPosView;

    /// <summary>
    /// Null until Init loads the materials from the pool.
    /// </summary>
    public Material HumanMat => humanMat;

    private Material humanMat;
    public Material HumanGoldMat => humanGoldMat;

    private Material humanGoldMat;
    // 挖矿的视图
    private List<IStageItemView> IItemViewList = new List<IStageItemView>();
    
    // 初始化
    public void Init() {
        var obj = Singleton<ObjectPool>.Instance.Get("Env", "ParkRoot");
        parkPosView = obj.GetComponent<ParkPosView>();
        humanMat = Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", "Human");
        humanGoldMat = Singleton<ObjectPool>.Instance.GetObj<Material>("Materials", "GoldHuman");

        parkPosView.Init();
        // The list is built before any handler is registered.
        RefreshList();
        InitMsg();
    }

    // 清理
    public void Clear() {
        ClearMsg();
    }

    // 开始游戏 刷新数据
    public void StartBattle()
    {
        SetSkin();
        parkPosView.Refresh();
    }
    
    /// <summary>
    /// Every view ticks, including freed views with no stage; the Sharpen view returns early in
    /// that case.
    /// </summary>
    public void LateUpdate() {
        foreach (IStageItemView iItemView in IItemViewList) {
            iItemView.OnUpdate();
        }
    }
    
    public void InitMsg() {
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.ShowHitEffect, OnShowHitEffect);
        Send.RegisterMsg(SendType.ResetWaitClick, OnResetWaitClick);
        Send.RegisterMsg(SendType.StageInfoChange, OnStageInfoChange);
        Send.RegisterMsg(SendType.SkinIndexChange, OnSkinIndexChange);
        Send.RegisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.ResetStageParent, OnResetStageParent);
        Send.RegisterMsg(SendType.RefreshStageItemView, OnRefreshStageItemView);
        Send.RegisterMsg(SendType.CreateStageGoldEffect, OnCreateStageGoldEffect);
    }

    public void ClearMsg() {
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.ShowHitEffect, OnShowHitEffect);
        Send.UnregisterMsg(SendType.ResetWaitClick, OnResetWaitClick);
        Send.UnregisterMsg(SendType.StageInfoChange, OnStageInfoChange);
        Send.UnregisterMsg(SendType.SkinIndexChange, OnSkinIndexChange);
        Send.UnregisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.ResetStageParent, OnResetStageParent);
        Send.UnregisterMsg(SendType.RefreshStageItemView, OnRefreshStageItemView);
        Send.UnregisterMsg(SendType.CreateStageGoldEffect, OnCreateStageGoldEffect);
    }

    /// <summary>
    /// Only the first view whose SaveKey matches plays the animation; the break stops after one.
    /// </summary>
    private void OnResetWaitClick(object[] _objs) {
        string saveKey = (string) _objs[0];
        foreach (IStageItemView iStageItemView in IItemViewList.Where(x=>x.SaveKey == saveKey)) {
            iStageItemView.PlayClickWaitAnim();
            break;
        }
    }

    private void OnCreateStageGoldEffect(object[] _objs) {
        string saveKey = (string) _objs[0];
        BigNumber clickGold = (BigNumber) _objs[1];
        int skinID = (int) _objs[2];
        foreach (IStageItemView iStageItemView in IItemViewList.Where(x=>x.SaveKey == saveKey)) {
            iStageItemView.CreateGoldTip(clickGold, skinID);
            break;
        }
    }

    private void OnResetStageParent(object[] _objs) {
        IStageInfo stageInfo = (IStageInfo) _objs[0];
        // Views with an empty SaveKey are left out even if they still point at this stage.
        foreach (IStageItemView iStageItemView in IItemViewList.Where(x=>x.CurStageInfo == stageInfo && x.SaveKey!="")) {
            iStageItemView.ResetParent();
            iStageItemView.Refresh();
        }
    }

    /// <summary>
    /// Runs for a change in any world, refreshing parking and every view's gold-tip size.
    /// </summary>
    private void OnBottomDataChange(object[] _objs) {
        parkPosView.Refresh();

        foreach (IStageItemView iStageItemView in IItemViewList) {
            iStageItemView.SetGoldTipSize();
        }
    }

    private void OnBonusTimeChange(object[] _objs) {
        BonusInfo bonusInfo = (BonusInfo) _objs[0];
        if (bonusInfo.BonusType == BonusType.Gold) {
            // Only the Gold bonus matters: while its time is above zero, every view gets the gold
            // material.
            bool isGold = bonusInfo.BonusTime > 0;

            foreach (IStageItemView iStageItemView in IItemViewList) {
                iStageItemView.SetMat(isGold);
            }
        }
    }

    private void OnSkinIndexChange(object[] _objs) {
        foreach (IStageItemView iItemView in IItemViewList) {
            iItemView.SetSkin();
        }
    }
    
    private void OnShowHitEffect(object[] _objs) {
        // The payload must be a StageForgeInfo; stages of other worlds are ignored.
        StageForgeInfo stageInfo = (StageForgeInfo)_objs[0];
        if (stageInfo.WorldID != Singleton<WorldMgr>.Instance.CurWorldID) {
            return;
        }
        foreach (IStageItemView iStageItemView in IItemViewList.Where(x=>x.CurStageInfo == stageInfo && x.CurStageType == StageType.Forge)) {
            ((StageForgeItemView)iStageItemView).ShowHitEffect();
        }
    }
    
    private void OnRefreshStageItemView(object[] _objs) {
        IStageInfo stageInfo = (IStageInfo) _objs[0];
        foreach (IStageItemView iStageItemView in IItemViewList.Where(x=>x.CurStageInfo == stageInfo && x.SaveKey!="")) {
            iStageItemView.Refresh(true);
        }
    }

    /// <summary>
    /// Every view is cleared before RefreshList runs, and its reuse search only accepts views with
    /// an empty SaveKey and no stage; views are never removed from the list, only reassigned.
    /// </summary>
    private void OnWorldChange(object[] _objs) {
        foreach (IStageItemView iStageItemView in IItemViewList) {
            iStageItemView.ClearData();
        }
        
        RefreshList();
 
        foreach (IStageItemView iStageItemView in IItemViewList) {
            iStageItemView.SetSkin();
        }
        
        parkPosView.Refresh();
    }
    
    /// <summary>
    /// Changes in other worlds are ignored.
    /// </summary>
    private void OnStageInfoChange(object[] _objs) {
        int _worldID = (int) _objs[0];
        if (_worldID != Singleton<WorldMgr>.Instance.CurWorldID) {
            return;
        }
        
        RefreshList();
    }
    
    // 刷新挖矿视图
    private void RefreshList() {
        // One pass per stage kind, each with its view component type and pooled prefab name.
        RefreshList<StageForgeItemView>(StageType.Forge, "Stage_0");
        RefreshList<StageSharpenItemView>(StageType.Sharpen, "Stage_1");
        RefreshList<StageQuenchItemView>(StageType.Quench, "Stage_2");
        RefreshList<StageStoneItemView>(StageType.Stone, "Stage_3");
        RefreshList<StageFireItemView>(StageType.Fire, "Stage_4");
    }
    
    // 设置皮肤
    private void SetSkin() {
        foreach (IStageItemView iItemView in IItemViewList) {
            iItemView.SetSkin();
        }
    }

    // 刷新列表
    private void RefreshList<T>(StageType stageType, string stageName) where T : IStageItemView{
        int worldID = Singleton<WorldMgr>.Instance.CurWorldID;
        List<IStageInfo> stageList = Singleton<StageMgr>.Instance.GetStagesList(stageType, worldID);
        // Null only when the current world has no stage list.
        if (stageList == null) {
            return;
        }
        for (int i = 0; i < stageList.Count; i++) {
            IStageInfo stageInfo = stageList[i];

            // Locked stages get no view; a stage unlocked later appears on the next
            // StageInfoChange or world change.
            if (stageInfo.CurStageState == StageState.Lock) {
                continue;
            }

            T itemView = default(T);
            // Step one keeps a view already bound to this SaveKey, so repeated refreshes do not
            // duplicate views.
            foreach (IStageItemView go in IItemViewList.Where(x=>x.SaveKey == stageInfo.SaveKey)) {
                itemView =  (T)go;
                break;
            }

            if (itemView == null)
            {
                // 在所有池对象里寻找一个池对象 reuse
                string cloneName = stageName + "(Clone)";
                // Step two takes a free view named with this prefab name plus "(Clone)", which
                // stops a free view of another kind from being taken.
                foreach (IStageItemView go in IItemViewList.Where(x=>x.SaveKey == "" && x.CurStageInfo == null && x.name.Equals(cloneName))) {
                    itemView =  go.GetComponent<T>();
                    break;
                }
            }

            // 池对象里也没有的话 new 一个
            if (itemView == null)
            {
                // Step three takes a new pooled object, adds the component if it is absent,
                // initialises it and appends it, so the list only grows.
                GameObject go = Singleton<ObjectPool>.Instance.Get("Stage", stageName);
                go.SetActive(true);
                
                itemView = Util.AddMissingComponent<T>(go);
                itemView.Init();
                IItemViewList.Add(itemView);
            }
        
            // The park slot comes from SortIndex, the stage's position 0..29.
            itemView.SetData(stageInfo, parkPosView.parkPosList[stageInfo.SortIndex]);
        }
    }

    public IStageItemView GetStageItemView() {
        // Returns the first view whose stage reports IsStopHand, or null.
        foreach (IStageItemView stageItemView in IItemViewList.Where(x=>x.CurStageInfo!=null && x.CurStageInfo.IsStopHand)) {
            return stageItemView;
        }
        return null;
    }

    public IStageItemView GetStageItemView(string saveKey) {
        // Matches on the stage's SaveKey rather than on the view's own.
        foreach (IStageItemView stageItemView in IItemViewList.Where(x=>x.CurStageInfo!=null && x.CurStageInfo.SaveKey == saveKey)) {
            return stageItemView;
        }
        return null;
    }
}
