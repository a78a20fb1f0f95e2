/*
 * Holds the shared state of one forge stage: its world, lock state, animation clock and click
 * handling, while subclasses supply OnUpdate, SetAnimState and CheckShowEffect. RefreshState
 * decides lock or unlock from the world's unlock flag and the bottom data level, and SetState
 * broadcasts StageInfoChange when the stage becomes unlocked. CheckState lets a subclass step the
 * animation state once CurAnimTime passes a threshold. Clicks and sword creation leave the stage
 * only as Send messages carrying this stage or its SaveKey.
 */
using UnityEngine;

/// <summary>
/// 世界状态类
/// </summary>
public abstract class IStageInfo
{
    #region PublicAPI
    protected readonly int m_worldID;
    public int WorldID { get { return m_worldID; } }
    protected readonly int m_swordIndex;
    public int SwordIndex { get { return m_swordIndex; } }
    private readonly WorldInfo m_worldInfo;
    /// <summary>
    /// 所属世界信息
    /// </summary>
    public WorldInfo CurWorldInfo { get { return m_worldInfo; } }
    /// <summary>
    /// 是否新的
    /// </summary>
    public bool IsNew { get; set; }
    /// <summary>
    /// 当前状态
    /// </summary>
    public StageState CurStageState { get; protected set; } = StageState.Lock;
    /// <summary>
    /// 当前动画状态
    /// </summary>
    public StageAnimState CurAnimState { get; protected set; }
    /// <summary>
    /// 关卡类型
    /// </summary>
    public StageType CurStageType { get; protected set; }

    /// <summary>
    /// 锻造动画播放完之后是否需要点击锻造
    /// </summary>
    public bool IsStopHand { get; set; }

    public int SortIndex { get; protected set; }
    /// <summary>
    /// Built in the constructor as Stage_{world}_{sort}, so world 1 and sort 2 give Stage_1_2. It
    /// tags the StartForge and ResetWaitClick messages.
    /// </summary>
    public string SaveKey { get; protected set; }
    /// <summary>
    /// 是否显示特效
    /// </summary>
    public bool ShowEffect { get; protected set; }
    /// <summary>
    /// 显示的哪个特效
    /// </summary>
    public int ShowEffectIndex { get; protected set; }
    private int m_skinIndex = -1;
    public int SkinIndex { get { return m_skinIndex; } set { this.m_skinIndex = value; } }
    /// <summary>
    /// 锻炉动画进度
    /// </summary>
    public float SwordAnim;
    protected float m_curAnimTime;
    /// <summary>
    /// Every assignment, including SwordClear's reset to 0, calls the ResetAnimTime hook after
    /// storing the value, so an override sees the new time.
    /// </summary>
    public float CurAnimTime { get { return m_curAnimTime; } set { m_curAnimTime = value; ResetAnimTime(); } }

    #endregion


    /// <summary>
    /// Length of the full forge animation in CurAnimTime units; AnimTime divides by it.
    /// </summary>
    protected const float STAGE_ANIM_TIME = 15.6f;
    protected const float FRAME = 30f;
    protected const float WAIT_CLICK_TIME = 3f;
    protected const float SHOW_WAIT_TEACH_TIME = 1f;

    protected bool hasShowWaitTeach;
    protected float DifferentAnimTime;
    protected BottomDataInfo dataInfo;
    /// <summary>
    /// The world info is read from WorldMgr's list here, so WorldID must already index a valid
    /// entry there.
    /// </summary>
    public IStageInfo(int _worldID, int _sortIndex, int _swordIndex, BottomDataInfo _dataInfo)
    {
        m_worldID = _worldID;
        m_swordIndex = _swordIndex;
        dataInfo = _dataInfo;
        SortIndex = _sortIndex;
        SaveKey = string.Format("Stage_{0}_{1}", WorldID, SortIndex);
        m_worldInfo = WorldMgr.Instance.worldInfoList[WorldID];
    }
    public abstract void OnUpdate();
    protected abstract void SetAnimState(StageAnimState animState);
    /// <summary>
    /// 点击开门
    /// </summary>
    protected long ClickTime { get; set; }

    #region 状态检测


    protected abstract void CheckShowEffect();

    /// <summary>
    /// 检测是否需要点击开门
    /// </summary>
    /// <returns></returns>
    protected bool CheckWaitClick()
    {
        return false;
    }
    #endregion
    #region 状态控制方法
    /// <summary>
    /// 方法外部调用重置状态用
    /// </summary>
    /// <param name="_stageState"></param>
    /// <param name="isInit"></param>
    private void SetState(StageState _stageState, bool isInit)
    {
        // Nothing happens when the state is unchanged, so repeated RefreshState calls send no
        // message; a switch back to Lock is stored silently.
        if (CurStageState != _stageState)
        {
            CurStageState = _stageState;
            if (CurStageState == StageState.Unlcok)
            {
                // On load a stage is unlocked quietly. A later unlock marks it new and, in
                // manual worlds, starts its animation from zero.
                if (!isInit)
                {
                    if (Singleton<StageMgr>.Instance.IsManual(WorldID))
                    {
                        DifferentAnimTime = 0;
                        CurAnimTime = DifferentAnimTime;
                    }
                    IsNew = true;
                }

                Send.SendMsg(SendType.StageInfoChange, WorldID);
            }
        }
    }
    /// <summary>
    /// Pass isinit as true while loading, so that an unlock found then is not flagged as new.
    /// </summary>
    public void RefreshState(bool isinit = false)
    {
        if (!CurWorldInfo.IsUnlocked)
        {
            SetState(StageState.Lock, isinit);
        }
        else
        {
            // A stage opens once its sort index is at or below the data level; with a data level
            // of 3, sort indices 0 to 3 are unlocked.
            SetState(SortIndex <= dataInfo.DataLevel ? StageState.Unlcok : StageState.Lock, isinit);
        }

    }
    #endregion
    /// <summary>
    /// 获取速度
    /// </summary>
    /// <returns></returns>
    public float GetSpeed()
    {
        // An active speed bonus above 1 replaces the click factor with 1. With speed 2, bonus 2
        // and click 1.5 the result is 4 rather than 6, while a bonus of 1 gives 3.
        float _speed = Singleton<BottomDataMgr>.Instance.GetDatas(WorldID).speedData.GetAttribute();
        float _bonusMul = Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.Speed);
        float _clickSpeed = PlayerMgr.Instance.GetClickSpeed(true);
        if (_bonusMul > 1)
        {
            _clickSpeed = 1;
        }
        return _speed * _bonusMul * _clickSpeed;
    }
    /// <summary>
    /// 锻炉动画时间
    /// </summary>
    /// <returns></returns>
    public float AnimTime()
    {
        // Fraction of the animation done, e.g. 7.8 gives 0.5; nothing clamps it at 1.
        return CurAnimTime / STAGE_ANIM_TIME;
    }

    /// <summary>
    /// Moves to curState only when the time has reached stateTime and the state is exactly
    /// beforeState, so each step fires once and steps must be passed in order.
    /// </summary>
    protected bool CheckState(float stateTime, StageAnimState beforeState, StageAnimState curState)
    {
        if (CurAnimTime >= stateTime && CurAnimState == beforeState)
        {
            SetAnimState(curState);
            return true;
        }
        return false;
    }

    #region 点击事件
    /// <summary>
    /// 点击事件
    /// </summary>
    public virtual void ClickStage()
    {
        // Only a click during the stop-hand wait clears the flag, records the click time and
        // starts the forge. The vibration and the sell and reset messages go out on every click.
        if (IsStopHand)//如果是手动点击状态执行开门动画
        {
            IsStopHand = false;
            ClickTime = TimeMgr.Instance.GetTimeStamp(true);
            Send.SendMsg(SendType.StartForge, SaveKey);
        }

        if (Singleton<StageMgr>.Instance.FirstWait)
        {
            Singleton<StageMgr>.Instance.FirstWait = false;
        }

        Singleton<SettingsMgr>.Instance.PlayVibrate();
        Send.SendMsg(SendType.SellClickSword, this);
        Send.SendMsg(SendType.ResetWaitClick, SaveKey);
    }
    #endregion

    protected virtual void TryCreateSword()
    {
        // Fullness is checked for the world WorldMgr reports as current, not for WorldID, and is
        // sent along with this stage.
        bool isFull = Singleton<SwordMgr>.Instance.IsFull(Singleton<WorldMgr>.Instance.CurWorldID);
        Send.SendMsg(SendType.MoveSwordToSell, this, isFull);
    }

    /// <summary>
    /// 清空武器
    /// </summary>
    public void SwordClear()
    {
        // Going through the property also runs ResetAnimTime before the animation state drops to
        // None.
        CurAnimTime = 0;
        SetAnimState(StageAnimState.None);
    }

    protected virtual void ResetAnimTime()
    {
    }
}
