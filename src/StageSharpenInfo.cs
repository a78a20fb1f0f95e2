/*
 * Runs one stage's timeline for this kind and for its Quench and Stone subclasses. The constructor
 * starts animation time at a random 0 to 3, so stages built together begin out of step. Once
 * unlocked, a stage first enters Mining; after that its time grows by deltaTime times the stage
 * speed, and CheckState is given the 14.8 hand-up time. Entering Mining sends CreateSword, while
 * entering HandUp creates the sword through the base class and then clears it. A view refresh
 * message follows only for stages of the current world.
 */
using UnityEngine;

public class StageSharpenInfo : IStageInfo
{
    protected float showEffectTime;
    protected float hideEffectTime;
    
    // 播放举剑汗动画开始时差
    private const float HAND_UP_SWORD_TIME = 14.8f;

    public StageSharpenInfo(int _worldID, int _sortIndex, int _swordIndex, BottomDataInfo _dataInfo) : base(_worldID, _sortIndex,_swordIndex, _dataInfo)
    {
        CurStageType = StageType.Sharpen;
        DifferentAnimTime = Random.Range(0f, 3);
        CurAnimTime = DifferentAnimTime;
        SwordAnim = 1;
        // 根据刷新的时间差来刷新状态
        // 都已经处于None状态
        RefreshState(true);
        // This virtual call runs in the base constructor, so a Quench or Stone override applies
        // here before that subclass's constructor body sets its stage type.
        SetEffectTime();
    }

    // 每帧刷新动画状态
    public override void OnUpdate()
    {
        // 未解锁状态
        if (CurStageState == StageState.Lock)
        {
            return;
        }

        CheckShowEffect();

        // 等待手动挖矿状态
        if (CheckWaitClick())
        {
            return;
        }

        // 正常流程动画状态
        // mining的初始状态 在所有阶段初始没有开始挖矿的话开始这个动画
        if (CurAnimTime >= 0 && CurAnimState == StageAnimState.None)
        {
            SetAnimState(StageAnimState.Mining);
            return;
        }

        CurAnimTime += Time.deltaTime * GetSpeed();
        
        // 挖矿
        CheckState(HAND_UP_SWORD_TIME, StageAnimState.Mining, StageAnimState.HandUp);
    }

    protected virtual void SetEffectTime() {
        showEffectTime = 1.9f;
        hideEffectTime = 8f;
    }
    
    // 设置状态 执行触发
    protected override void SetAnimState(StageAnimState animState)
    {
        if (CurAnimState == animState)
        {
            return;
        }

        CurAnimState = animState;
        // 创建剑
        switch (CurAnimState) {
            case StageAnimState.Mining:
                Send.SendMsg(SendType.CreateSword, this);
                break;
            case StageAnimState.HandUp:
                TryCreateSword();
                break;
        }

        if (WorldID == Singleton<WorldMgr>.Instance.CurWorldID) {
            // 刷新视图
            Send.SendMsg(SendType.RefreshStageItemView, this);
        }
    }

    protected override void CheckShowEffect() {
        // Times of 0, as Stone leaves them, skip the update and leave ShowEffect as it was; with
        // the defaults, the effect shows while 1.9 <= time < 8.
        if (showEffectTime <= 0) return;
        if (CurAnimTime >= showEffectTime && CurAnimTime < hideEffectTime) {
            ShowEffect = true;
        }
        else {
            ShowEffect = false;
        }
    }

    protected override void TryCreateSword()
    {
        base.TryCreateSword();
        SwordClear();
    }
}
