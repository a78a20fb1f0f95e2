/*
 * Turns pointer messages into gameplay effects. A press or drag casts a ray into the Stage layer
 * and clicks the stage it hits, and a press also sends a click effect. A short tap then starts a
 * two-second speed-up on the top or bottom side, chosen by where the press began against ClickPos.
 * Update, called from outside each frame, counts both timers down, and GetClickSpeed returns 1.5
 * while the chosen side's timer runs. ClickPos is picked by device type and stage move level on
 * battle start, world change and bottom data change.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerMgr : Singleton<PlayerMgr>
{
    Vector2 downPoint;
    const float RAY_DIS = 300;
    const float UI_HEIGHT = 1334f;
    const float UI_WIDTH = 750f;
    const float CLICK_UP_TIME = 2;

    private float moveMul = 1000;
    private float ClickPos = 0.4f;
    /// <summary>
    /// SetClickPos indexes these three lists by stage move level, so the level must be 0 to 4.
    /// </summary>
    private List<float> phonePos = new List<float>()
    {
        0.4f,
        0.39f,
        0.35f,
        0.32f,
        0.29f,
    };
    private List<float> phoneXPos = new List<float>()
    {
        0.48f,
        0.42f,
        0.34f,
        0.31f,
        0.287f,
    }; 
    private List<float> iPadPos = new List<float>()
    {
        0.493f,
        0.4f,
        0.342f,
        0.3f,
        0.28f,
    };
    OperationState m_operationState;
    public OperationState CurOperationState { get { return m_operationState; } set { m_operationState = value; } }
    float m_clickRightTime;
    public float ClickRightTime
    {
        get
        {
            return m_clickRightTime;
        }
        set
        {
            m_clickRightTime = value;
            Send.SendMsg(SendType.ClickRightTimeChange, new object[] { value });
        }
    }

    float m_clickLeftTime;
    public float ClickLeftTime
    {
        get
        {
            return m_clickLeftTime;
        }
        set
        {
            m_clickLeftTime = value;
            Send.SendMsg(SendType.ClickLeftTimeChange, new object[] { value });
        }
    }

    public void Init()
    {
        m_operationState = OperationState.MainScene;
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {
        SetClickPos();
    }

    public void Update()
    {
        // Timers only count down while positive and can end slightly below zero. Every decrement
        // goes through the property, so each frame broadcasts the new value.
        if (ClickRightTime > 0)
        {
            ClickRightTime -= Time.deltaTime;
        }
        if (ClickLeftTime > 0)
        {
            ClickLeftTime -= Time.deltaTime;
        }
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);
        Send.RegisterMsg(SendType.CtrlDrag, OnCtrlDrag);
        Send.RegisterMsg(SendType.CtrlDown, OnCtrlDown);
        Send.RegisterMsg(SendType.CtrlUp, OnCtrlUp);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.CtrlDrag, OnCtrlDrag);
        Send.UnregisterMsg(SendType.CtrlDown, OnCtrlDown);
        Send.UnregisterMsg(SendType.CtrlUp, OnCtrlUp);
    }
    private void OnWorldChange(object[] _objs)
    {
        SetClickPos();
    }
    private void OnBottomDataChange(object[] _objs)
    {
        SetClickPos();
    }
    private void OnCtrlDrag(object[] _objs)
    {
        Vector2 dragPos = ((PointerEventData)_objs[0]).position;
        CheckClickStage(dragPos);
        Send.SendMsg(SendType.CreateDragEffect, new object[] { dragPos });
    }

    private void OnCtrlDown(object[] _objs)
    {
        downPoint = ((PointerEventData)_objs[0]).position;
        CheckClickStage(downPoint);
        CreateClickEffect(downPoint);
    }

    private void OnCtrlUp(object[] _objs)
    {
        Vector2 dragPos = ((PointerEventData)_objs[0]).position;
        // A release more than 10 pixels from the press counts as a drag and does nothing.
        if (Mathf.Abs(Vector2.Distance(downPoint, dragPos)) > 10)
        {
            return;
        }
        // Screen y grows upward from the bottom. On a 1334-pixel-high screen with ClickPos 0.4, a
        // press at y 600 (0.45) goes to the top side and one at y 400 (0.30) to the bottom side.
        if (downPoint.y / Screen.height >= ClickPos)
        {
            int stationID = WorldMgr.Instance.CurWorldID;
            // The top-side speed-up applies only when the station is not manual.
            if (!StageMgr.Instance.IsManual(stationID))
            {
                // The field is set directly, so no ClickRightTimeChange message goes out until the
                // next Update decrement.
                m_clickRightTime = CLICK_UP_TIME;
                Send.SendMsg(SendType.SetTeachCount, new object[] { TeachType.RightClick, 1 });
            }
        }
        else
        {
            m_clickLeftTime = CLICK_UP_TIME;
            Send.SendMsg(SendType.SetTeachCount, new object[] { TeachType.LeftClick, 1 });
        }
    }

    void CheckClickStage(Vector2 pos)
    {
        GameObject stage = RayToStage(pos);
        if (stage != null)
        {
            IStageItemView stageItemView = stage.GetComponent<IStageItemView>();
            if (stageItemView != null)
            {
                stageItemView.ClickStage();
            }
        }
    }

    void CreateClickEffect(Vector2 pos)
    {
        // Both factors reduce to 750 / screen width, so both axes scale alike. On a screen 1080
        // wide, the point (540, 960) becomes (375, about 666.7).
        float fx = UI_WIDTH / Screen.width;
        float fy = (UI_WIDTH * ((float)Screen.height / Screen.width)) / Screen.height;
        Vector2 fPos = new Vector2(pos.x * fx, pos.y * fy);
        Send.SendMsg(SendType.ShowClickEffect, new object[] { fPos });
    }

    /// <summary>
    /// 射线找站
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    GameObject RayToStage(Vector2 pos)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);

        RaycastHit hit;
        // The ray hits only objects on the Stage layer, out to RAY_DIS (300).
        LayerMask mask = 1 << LayerMask.NameToLayer("Stage");
        if (!Physics.Raycast(ray, out hit, RAY_DIS, mask))
        {
            return null;
        }
        return hit.transform.gameObject;
    }

    /// <summary>
    /// 获取当前点击速度
    /// </summary>
    /// <returns></returns>
    public float GetClickSpeed(bool isRight = true)
    {
        float minSpeed = 1; //最低速度
        float maxSpeed = 1.5F; //速度峰值
        bool isOn = isRight ? IsClickTopSpeedUp() : IsClickBottomSpeedUp();
        if (!isOn)
        {
            return minSpeed;
        }
        return maxSpeed;
    }

    public bool IsClickTopSpeedUp()
    {
        return ClickRightTime > 0;
    }
    public bool IsClickBottomSpeedUp()
    {
        return ClickLeftTime > 0;
    }

    private void SetClickPos()
    {
        int moveLevel = BottomDataMgr.Instance.GetStageMoveLevel();
        // Any other device type keeps the previous ClickPos, which starts at 0.4.
        switch (BattleMgr.Instance.deviceType)
        {
            case DeviceType.Phone:
                ClickPos = phonePos[moveLevel];
                break;
            case DeviceType.PhoneX:
                ClickPos = phoneXPos[moveLevel];
                break;
            case DeviceType.Ipad:
                ClickPos = iPadPos[moveLevel];
                break;
            default:
                break;
        }
    }
}
