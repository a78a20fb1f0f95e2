/*
 * Moves this object to a preset local position chosen by the stage move level in BottomDataMgr. It
 * snaps into place on enable and at battle start, and tweens over 0.3 s when the bottom data
 * changes. It subscribes to these messages while enabled.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GroundAdapt : MonoBehaviour {
    /// <summary>
    /// Indexed by stage move level, so it must hold an entry for every reachable level.
    /// </summary>
    public List<Vector3> posList = new List<Vector3>();
    const float ANIM_TIME = 0.3f;
    private void OnEnable()
    {
        SetPos(true);
        Send.RegisterMsg(SendType.OnStartBattle, OnStartBattle);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
    }

    private void OnDisable()
    {
        Send.UnregisterMsg(SendType.OnStartBattle, OnStartBattle);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
    }
    void OnStartBattle(object[] _objs)
    {
        SetPos(true);
    }
    void OnBottomDataChange(object[] _objs)
    {
        SetPos(false);
    }

    void SetPos(bool skipAnim)
    {
        int _curLv = Singleton<BottomDataMgr>.Instance.GetStageMoveLevel();
        List<Vector3> curPosList = new List<Vector3>();

        // Each of the three device types shown uses the same posList.
        switch (Singleton<BattleMgr>.Instance.deviceType)
        {
            case DeviceType.Phone:
                curPosList = posList;
                break;
            case DeviceType.PhoneX:
                curPosList = posList;
                break;
            case DeviceType.Ipad:
                curPosList = posList;
                break;

        }

        if (skipAnim)
        {
            transform.localPosition = curPosList[_curLv];
        }
        else
        {
            transform.DOLocalMove(curPosList[_curLv], ANIM_TIME, false);
        }
    }
}
