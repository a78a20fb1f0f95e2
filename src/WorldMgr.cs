/*
 * Owns the five worlds, the selected world index and two saved window flags. Init loads the saved
 * values, creates a WorldInfo for each index 0 to 4, broadcasts WorldChange and then subscribes to
 * messages. Choosing a world saves the index, refreshes every world, broadcasts WorldChange and
 * closes the world window; a grade change only refreshes the worlds. The rest are queries over
 * worldInfoList for unlock counts and earnings, plus a pass that tries to unlock each world.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 大世界管理
/// </summary>
public class WorldMgr : Singleton<WorldMgr>
{
    /// <summary>
    /// 保存的
    /// </summary>
    private const string WORLD_INDEX = "World_Index";

    /// <summary>
    /// 开放世界数
    /// </summary>
    private const int WORLD_COUNT = 5;

    /// <summary>
    /// 提示世界奖励
    /// </summary>
    public const float TIP_WORLD_REWARD = 10000;

    /// <summary>
    /// 动画时间
    /// </summary>
    public const float ANIM_TIME = 0.3f;

    /// <summary>
    /// 世界等级
    /// </summary>
    public const int WORLD_LEVEL = 50;

    /// <summary>
    /// 世界信息列表
    /// </summary>
    public List<WorldInfo> worldInfoList = new List<WorldInfo>();

    /// <summary>
    /// 是否自动关闭
    /// </summary>
    private const string AUTO_CLOSE_KEY = "AUTO_CLOSE_KEY";
    private bool m_isAutoClose = false;
    /// <summary>
    /// 是否自动关闭
    /// </summary>
    public bool IsAutoClose
    {
        get
        {
            return m_isAutoClose;
        }
        set
        {
            m_isAutoClose = value;
            LocalSave.SetBool(AUTO_CLOSE_KEY, value);
        }
    }

    /// <summary>
    /// 当前的世界索引
    /// </summary>
    private int m_worldID = 0;
    /// <summary>
    /// Used directly as an index into worldInfoList, so it must stay in 0 to WORLD_COUNT-1; setting
    /// it also saves it.
    /// </summary>
    public int CurWorldID
    {
        get
        {
            return m_worldID;
        }
        set
        {
            m_worldID = value;
            LocalSave.SetInt(WORLD_INDEX, value);
        }
    }

    /// <summary>
    /// 地图关闭
    /// </summary>
    private const string SAVE_CLOSE_WIN_KEY = "Map_Win_Close";
    private bool m_isMapClose = false;
    /// <summary>
    /// 地图关闭
    /// </summary>
    public bool IsMapClose
    {
        get { return m_isMapClose; }
        set
        {
            m_isMapClose = value;
            LocalSave.SetBool(SAVE_CLOSE_WIN_KEY, value);
        }
    }

    #region 主逻辑
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Fields are loaded without their setters, so nothing is written back; IsAutoClose
        // defaults to true on first run.
        m_worldID = LocalSave.GetInt(WORLD_INDEX, 0);
        m_isAutoClose = LocalSave.GetBool(AUTO_CLOSE_KEY, true);
        m_isMapClose = LocalSave.GetBool(SAVE_CLOSE_WIN_KEY, false);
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
        foreach (WorldInfo world in worldInfoList)
        {
            world.StartBattle();
        }
    }

    /// <summary>
    /// 游戏逻辑
    /// </summary>
    public void Update()
    {
        foreach (WorldInfo world in worldInfoList)
        {
            world.OnUpdate();
        }
    }
    #endregion

    #region 消息事件
    /// <summary>
    /// 初始化消息
    /// </summary>
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.ChooseWorld, OnChooseWorld);
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.CloseWorldWin, OnCloseWorldWin);
    }

    /// <summary>
    /// 清除消息
    /// </summary>
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.ChooseWorld, OnChooseWorld);
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.CloseWorldWin, OnCloseWorldWin);
    }

    /// <summary>
    /// 品级改变
    /// </summary>
    /// <param name="_objs"></param>
    private void OnGradeChange(object[] _objs)
    {
        Refresh(false);
    }

    /// <summary>
    /// 关闭世界窗口
    /// </summary>
    private void OnCloseWorldWin(object[] _objs)
    {
        // Acts only the first time: IsMapClose is saved as true, so later messages return here.
        if (IsMapClose)
            return;
        IsMapClose = true;
        // Closing the world window by hand also turns auto-close off for good and opens the tip
        // window.
        IsAutoClose = false;

        Singleton<WindowMgr>.Instance.OpenWindow<WorldTipWindow>();
    }

    /// <summary>
    /// 世界选择
    /// </summary>
    /// <param name="_objs"></param>
    private void OnChooseWorld(object[] _objs)
    {
        // The payload's first element must be a boxed int world index.
        CurWorldID = (int)_objs[0];
        Refresh();
    }

    /// <summary>
    /// 刷新世界
    /// </summary>
    private void Refresh(bool isChange = true)
    {
        foreach(WorldInfo info in worldInfoList)
        {
            info.Refresh();
        }
        // Only a world selection broadcasts WorldChange and closes WorldWindow; grade changes pass
        // false and just refresh the worlds.
        if (isChange)
        {
            Send.SendMsg(SendType.WorldChange);
            Singleton<WindowMgr>.Instance.CloseWindow<WorldWindow>();
        }
    }
    #endregion

    #region 工具方法
    /// <summary>
    /// 初始化列表
    /// </summary>
    private void InitList()
    {
        worldInfoList.Clear();
        for(int i = 0; i < WORLD_COUNT; i++)
        {
            worldInfoList.Add(new WorldInfo(i));
        }
        // Sent while Init runs, before WorldMgr subscribes, so only listeners already registered
        // receive it.
        Send.SendMsg(SendType.WorldChange);
    }

    /// <summary>
    /// 得到世界的信息
    /// </summary>
    /// <returns></returns>
    public WorldInfo GetCurrentWorldInfo()
    {
        if (worldInfoList.Count <= 0)
        {
            Debug.LogError("World Count is null!");
            return null;
        }
        // The list count is checked, but the saved index is not, so an index of 5 or more throws.
        return worldInfoList[CurWorldID];
    }

    /// <summary>
    /// 得到世界数量
    /// </summary>
    /// <returns></returns>
    public int GetWorldCount()
    {
        return WORLD_COUNT;
    }

    /// <summary>
    /// 是否有世界可以开启
    /// </summary>
    /// <returns></returns>
    public bool IsCanUnlock()
    {
        bool isUnlock = false;
        foreach(WorldInfo info in worldInfoList)
        {
            if (info.CanUnlock())
            {
                isUnlock = true;
                break;
            }
        }
        return isUnlock;
    }

    /// <summary>
    /// 已解锁数量
    /// </summary>
    /// <returns></returns>
    public int UnlockWorldCount()
    {
        int count = 0;
        foreach(WorldInfo worldInfo in worldInfoList.Where(x => x.IsUnlocked))
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// 世界是否已经全部解锁
    /// </summary>
    /// <returns></returns>
    public bool IsUnlockAll()
    {
        // Compares the number of worlds with IsUnlocked against the constant 5, not against the
        // list size.
        return UnlockWorldCount() >= GetWorldCount();
    }

    /// <summary>
    /// 得到世界收益
    /// </summary>
    /// <returns></returns>
    public BigNumber GetWorldRewardGold()
    {
        return new BigNumber(TIP_WORLD_REWARD);
    }

    /// <summary>
    /// 得到世界最低收益
    /// </summary>
    /// <returns></returns>
    public BigNumber GetTotalMinEarn()
    {
        // Sums the earnings of worlds in Unlock or InUse state only; with none, the starting
        // BigNumber is returned unchanged.
        BigNumber minEarn = new BigNumber(null,0);
        foreach (WorldInfo worldInfo in worldInfoList.Where(x => x.CurWorldState == WorldState.Unlock || x.CurWorldState == WorldState.InUse))
        {
            minEarn += worldInfo.GetWorldEarn();
        }
        return minEarn;
    }

    /// <summary>
    /// 自动解锁世界
    /// </summary>
    public void AutoRunData()
    {
        foreach (WorldInfo worldInfo in worldInfoList)
        {
            // Tries every world in index order; what each attempt does is decided inside
            // WorldInfo.TryUnlock.
            worldInfo.TryUnlock();
        }
    }
    #endregion
}
