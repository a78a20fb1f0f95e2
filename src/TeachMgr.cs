/*
 * Builds the ordered chain of tutorial steps and feeds it time and counts. InitList creates one
 * TeachInfo per RefTeach in the order cacheMap.Values yields them, links each to the step before
 * it, and gives them all world 0's stage data. Update ticks every step each frame, SetTeachCount
 * messages pass a count to every step of a given type, and a stage change in world 0 is relayed as
 * RefreshTeach so views recheck levels.
 */
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 教学管理
/// </summary>
public class TeachMgr : Singleton<TeachMgr>
{
    List<TeachInfo> teachInfoList = new List<TeachInfo>();

    #region 主逻辑
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        InitList();
        InitMsg();
    }

    /// <summary>
    /// 清除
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
    /// 教学逻辑循环
    /// </summary>
    public void Update()
    {
        foreach(TeachInfo teach in teachInfoList)
        {
            teach.Update();
        }
    }
    #endregion

    #region 消息事件
    /// <summary>
    /// 初始化消息
    /// </summary>
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.SetTeachCount,OnSetTeachCount);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
    }

    /// <summary>
    /// 清除消息
    /// </summary>
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.SetTeachCount, OnSetTeachCount);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
    }

    /// <summary>
    /// 底层数据表
    /// </summary>
    /// <param name="_objs"></param>
    private void OnBottomDataChange(object[] _objs)
    {
        int worldID = (int)_objs[0];
        DataType dataType = (DataType)_objs[1];
        // Only stage data of world 0 matters here, because every step's level check reads world
        // 0's stage data.
        if (worldID == 0 && dataType == DataType.Stage)
        {
            Send.SendMsg(SendType.RefreshTeach);
        }
    }

    /// <summary>
    /// 设置教学计数
    /// </summary>
    /// <param name="_objs"></param>
    private void OnSetTeachCount(object[] _objs)
    {
        TeachType teachType = (TeachType)_objs[0];
        // Payload order is TeachType then int count; the unboxing casts require exactly these
        // types.
        int value = (int)_objs[1];
        SetTeachValue(teachType, value);
    }

    #endregion

    #region 工具方法
    /// <summary>
    /// 是否需要显示按钮
    /// </summary>
    /// <param name="teachType"></param>
    /// <returns></returns>
    public bool IsShowButton(TeachType teachType)
    {
        var teachInfo = GetTeachInfo(teachType);
        if (teachInfo == null)
            return false;

        // Returns false when no step has this type.
        return !teachInfo.IsComplete() || teachInfo.IsCanShow();
    }

    /// <summary>
    /// 得到教学单位
    /// </summary>
    /// <param name="teachType"></param>
    /// <returns></returns>
    public TeachInfo GetTeachInfo(TeachType teachType)
    {
        TeachInfo result = null;
        // Returns the first step of the type, or null, which TeachProxy logs as an error.
        foreach(TeachInfo teach in teachInfoList.Where(x=>x.CurRefTeach.TeachType == teachType))
        {
            result = teach;
            break;
        }
        return result;
    }

    /// <summary>
    /// 教学计数
    /// </summary>
    /// <param name="teachType"></param>
    /// <param name="value"></param>
    public void SetTeachValue(TeachType teachType,int value)
    {
        // Unlike GetTeachInfo, this passes the count to every step that has the type.
        foreach (TeachInfo teach in teachInfoList.Where(x => x.CurRefTeach.TeachType == teachType))
        {
            teach.SetTeachValue(value);
        }
    }

    /// <summary>
    /// 初始化列表
    /// </summary>
    private void InitList()
    {
        teachInfoList.Clear();
        // One stage-data object, read once here, is shared by every step.
        BottomDataInfo stageData = Singleton<BottomDataMgr>.Instance.GetDatas(0).stageData;
        TeachInfo lastTeach = null;
        foreach(RefTeach refTeach in RefTeach.cacheMap.Values)
        {
            // Passing the previous step links the chain that CompleteTeach and IsCanShow walk
            // backwards; the first step has no predecessor.
            TeachInfo teachInfo = new TeachInfo(refTeach,lastTeach, stageData);
            teachInfoList.Add(teachInfo);
            lastTeach = teachInfo;
        }
    }
    #endregion
}
