/*
 * Positions the main camera for the current world. World changes and battle start snap it to the
 * entry for the stage move level, while upgrades and near-view changes tween it there. The field
 * of view depends on device type, world and move level. Until the stage is upgraded, a world may
 * show a fixed near view instead.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CameraProxy : SingletonMonoBehavior<CameraProxy> {

    private Camera mainCamera;

    /// <summary>
    /// Each list needs five entries, one per move level from GetStageMoveLevel.
    /// </summary>
    public List<Vector3> posList = new List<Vector3>();
    /// <summary>
    /// Used for PhoneX; Phone and Ipad share posList.
    /// </summary>
    public List<Vector3> posXList = new List<Vector3>();

    private const float ANIM_TIME = 0.35f;
    public void Init() {

        mainCamera = gameObject.GetComponent<Camera>();

        InitMsg();
    }

    public void Clear() {
        ClearMsg();
    }

    public void StartBattle() {
        SetFieldView();
        // SetFieldView runs first here, so at move level 0 the 70 set by SetPos is the value that
        // remains.
        SetPos(true);
    }

    #region MsgReg

    public void InitMsg() {
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.ShowNearViewChange, OnShowNearViewChange);
    }

    public void ClearMsg() {
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.ShowNearViewChange, OnShowNearViewChange);
    }

    #endregion

    private void OnShowNearViewChange(object[] _objs) {
        SetPos(false);
    }

    private void OnWorldChange(object[] _objs) {
        SetPos(true);
        // Runs after SetPos, so on Phone and PhoneX the device field of view replaces the 70 that
        // SetPos sets at move level 0.
        SetFieldView();
    }

    private void OnBottomDataChange(object[] _objs) {
        SetPos(false);
    }

    Vector3 nearViewPos = new Vector3(-31.5f, 18.5f, 11f);

    private void SetPos(bool skipAnim) {
        var worldInfo = Singleton<WorldMgr>.Instance.GetCurrentWorldInfo();
        // Once the current world's stage level is above 0, its near view is switched off.
        if (Singleton<BottomDataMgr>.Instance.GetCurDatas().stageData.DataLevel > 0 && worldInfo.ShowNearView) {
            worldInfo.ShowNearView = false;
        }

        if (worldInfo.ShowNearView) {
            // Near view jumps to a fixed point whatever skipAnim is, and leaves the field of view
            // unchanged.
            transform.position = nearViewPos;
            return;
        }

        int moveLevel = Singleton<BottomDataMgr>.Instance.GetStageMoveLevel();
        if (moveLevel == 0) {
            // Level 0 widens the view to 70; higher levels use the device value.
            mainCamera.fieldOfView = 70;
        }
        else {
            SetFieldView();
        }

        List<Vector3> posArr = new List<Vector3>();
        switch (Singleton<BattleMgr>.Instance.deviceType) {
            case DeviceType.Phone: posArr = posList; break;
            case DeviceType.PhoneX: posArr = posXList; break;
            case DeviceType.Ipad: posArr = posList; break;
        }

        if (skipAnim) {
            transform.position = posArr[moveLevel];
            return;
        }
        transform.DOMove(posArr[moveLevel], ANIM_TIME);
    }

    private void SetFieldView() {

        switch (Singleton<BattleMgr>.Instance.deviceType) {
            case DeviceType.Phone:
                // Phone uses 52 in world 0 and 56 elsewhere; Ipad keeps the current field of view.
                mainCamera.fieldOfView = Singleton<WorldMgr>.Instance.CurWorldID == 0 ? 52 : 56;
                break;
            case DeviceType.PhoneX:
                mainCamera.fieldOfView = 60;
                break;
            case DeviceType.Ipad:
                break;
        }
    }
}
