/*
 * Runs one forge stage as a timeline. OnUpdate advances CurAnimTime by frame time times
 * GetSpeed(), and at each timing constant a CheckState call pairs a from-state with a to-state,
 * taking the stage through mining, rock, sword fetch, three hammer hits and hand-up. A true result
 * from CheckState ends that update. When this is the current manual stage, pick and manual points
 * pass through SetManualPoint, which sets IsStopHand once the last click is older than
 * StageMgr.CLICK_TIME. OnUpdate then returns early while the hold stays set. SetAnimState
 * announces each state change by message, and the view reads IsShowRock, GetRockAnimTime and
 * SwordAnimTime to pose the rock and sword.
 */
using UnityEngine;

public class StageForgeInfo : IStageInfo
{
    public int HitIndex { get; private set; }
    /// <summary>
    /// Timeline points are in the same units as CurAnimTime, which grows by Time.deltaTime times
    /// GetSpeed().
    /// </summary>
    private const float PICK_1 = 0.36666667F;
    private const float ROCK_1 = 0.46666667F;
    private const float PICK_2 = 1.3666667F;
    private const float ROCK_2 = 1.4666667F;
    private const float PICK_3 = 2.3666666F;
    private const float ROCK_3 = 2.4666667F;
    private const float MOVE_ROCK_TIME = 3.5f;
    public  const float HIT_CLEAR_TIME = 5.133333F;
    private const float GET_SWORD_TIME = 9.133333F;
    private const float PUT_SWORD_TIME = 10.133333f;
    private const float MANUAL_1 = 10.966666F;
    private const float HIT_1_TIME = 11.066667F;
    private const float MANUAL_2 = 11.966666F;
    private const float HIT_2_TIME = 12.066667F;
    private const float MANUAL_3 = 12.966666F;
    private const float HIT_3_TIME = 13.066667F;
    private const float COMPLETE_SWORD_TIME = 14.066667F;
    private const float HAND_UP_SWORD_TIME = 14.8F;
    private const float ROCK_OFFSET_TIME = 0.1f;
    private const float OFFSET = 0.02f;
    private const float FIRE_SHOW_1 = 4.7F;
    private const float FIRE_HIDE_1 = 6.26666666F;
    private const float FIRE_SHOW_2 = 6.66666650F;
    private const float FIRE_HIDE_2 = 7.33333350F;
    private const float FIRE_SHOW_3 = 7.36666725F;
    private const float FIRE_HIDE_3 = 8.66666700F;
    public StageForgeInfo(int _worldID, int _sortIndex, int _swordIndex, BottomDataInfo _dataInfo) : base(_worldID, _sortIndex, _swordIndex, _dataInfo)
    {
        CurStageType = StageType.Forge;
        // The current manual stage starts at time 0. Every other stage gets a random start between
        // 0 and 3, which spreads stages over the opening of the cycle.
        if (Singleton<StageMgr>.Instance.IsManual(WorldID) && IsCurrentManual())
        {
            DifferentAnimTime = 0;
            CurAnimTime = DifferentAnimTime;
        }
        else
        {
            DifferentAnimTime = Random.Range(0f, 3f);
        }
        CurAnimTime = DifferentAnimTime;
        // CurAnimTime is set before RefreshState(true) runs.
        RefreshState(true);
    }

    public override void OnUpdate()
    {
        if (CurStageState == StageState.Lock)
        {
            return;
        }
        // Fire effect state is computed before the hold and wait-click checks, so it stays correct
        // even on frames where time does not advance.
        CheckShowEffect();
        // A time of exactly 0, for example just after construction in manual mode, forces the
        // Mining state.
        if (CurAnimTime == 0)
        {
            SetAnimState(StageAnimState.Mining);
        }
        if (IsStopHand)
        {
            // The hold is released and RefreshForgeTeach sent once this stage is no longer the
            // current manual stage; while it still is, the update stops here without advancing
            // time.
            if (!IsCurrentManual())
            {
                IsStopHand = false;
                Send.SendMsg(SendType.RefreshForgeTeach);
            }
            else
            {
                return;
            }
        }
        // A true result from CheckWaitClick skips the time advance for this update.
        if (CheckWaitClick())
        {
            return;
        }
        // With deltaTime 0.02 and speed 2, the timeline moves 0.04 per update.
        CurAnimTime += Time.deltaTime * GetSpeed();
        if (CheckState(0, StageAnimState.None, StageAnimState.Mining))
        {
            return;
        }
        if (CheckState(PICK_1, StageAnimState.Mining, StageAnimState.Pick1))
        {
            // On the manual stage, time is snapped to the pick point when it is crossed: a step
            // from 0.35 to 0.38 lands on 0.36666667.
            if (SetManualPoint())
            {
                CurAnimTime = PICK_1;
            }
            return;
        }
        if (CheckState(ROCK_1, StageAnimState.Pick1, StageAnimState.Rock1))
        {
            PlayVibrate();
            return;
        }
        if (CheckState(PICK_2, StageAnimState.Rock1, StageAnimState.Pick2))
        {
            if (SetManualPoint())
            {
                CurAnimTime = PICK_2;
            }
            SetManualPoint();
            return;
        }
        if (CheckState(ROCK_2, StageAnimState.Pick2, StageAnimState.Rock2))
        {
            PlayVibrate();
            return;
        }
        if (CheckState(PICK_3, StageAnimState.Rock2, StageAnimState.Pick3))
        {
            if (SetManualPoint())
            {
                CurAnimTime = PICK_3;
            }
            SetManualPoint();
            return;
        }
        
        if (CheckState(ROCK_3, StageAnimState.Pick3, StageAnimState.Rock3))
        {
            PlayVibrate();
            return;
        }
        // The MoveRock transition runs the manual check but keeps the current time.
        if (CheckState(MOVE_ROCK_TIME, StageAnimState.Rock3, StageAnimState.MoveRock))
        {
            SetManualPoint();
            return;
        }
        if (CheckState(HIT_CLEAR_TIME, StageAnimState.MoveRock, StageAnimState.WaitForge))
        {
            return;
        }
        
        if (CheckState(GET_SWORD_TIME, StageAnimState.WaitForge, StageAnimState.GetSword))
        {
            // HitIndex resets when a new sword is fetched and counts the hammer hits 1 to 3 for
            // this sword.
            HitIndex = 0;
            return;
        }
        if (CheckState(PUT_SWORD_TIME, StageAnimState.GetSword, StageAnimState.PutSowrd))
        {
            HitIndex = 0;
            return;
        }
        if (CheckState(MANUAL_1, StageAnimState.PutSowrd, StageAnimState.Manual1))
        {
            if (SetManualPoint())
            {
                CurAnimTime = MANUAL_1;
            }
            SetManualPoint();
            return;
        }
        // Each hit sends ShowHitEffect with this info, records the hit number in HitIndex, and
        // vibrates only on the current manual stage.
        if (CheckState(HIT_1_TIME,  StageAnimState.Manual1, StageAnimState.Hit1))
        {
            Send.SendMsg(SendType.ShowHitEffect, this);
            HitIndex = 1;
            PlayVibrate();
            return;
        }
        if (CheckState(MANUAL_2, StageAnimState.Hit1, StageAnimState.Manual2))
        {
            if (SetManualPoint())
            {
                CurAnimTime = MANUAL_2;
            }
            SetManualPoint();
            return;
        }
        if (CheckState(HIT_2_TIME,  StageAnimState.Manual2, StageAnimState.Hit2))
        {
            Send.SendMsg(SendType.ShowHitEffect, this);
            HitIndex = 2;
            PlayVibrate();
            return;
        }
        if (CheckState(MANUAL_3, StageAnimState.Hit2, StageAnimState.Manual3))
        {
            if (SetManualPoint())
            {
                CurAnimTime = MANUAL_3;
            }
            SetManualPoint();
            return;
        }
      
        if (CheckState(HIT_3_TIME,  StageAnimState.Manual3, StageAnimState.Hit3))
        {
            Send.SendMsg(SendType.ShowHitEffect, this);
            HitIndex = 3;
            PlayVibrate();
            return;
        }
        if (CheckState(COMPLETE_SWORD_TIME, StageAnimState.Hit3, StageAnimState.CompleteSword))
        {
            HitIndex = 3;
            return;
        }
        if (CheckState(HAND_UP_SWORD_TIME, StageAnimState.CompleteSword, StageAnimState.HandUp))
        {
            // At the HandUp transition, time is snapped to HAND_UP_SWORD_TIME, and the world's
            // ShowNearView flag is cleared.
            CurAnimTime = HAND_UP_SWORD_TIME;
            WorldInfo info = Singleton<WorldMgr>.Instance.worldInfoList[WorldID];
            if (info.ShowNearView)
            {
                info.ShowNearView = false;
            }
            HitIndex = 3;
            return;
        }
    }

    private void PlayVibrate()
    {
        if (IsCurrentManual())
        {
            Singleton<SettingsMgr>.Instance.PlayVibrate();
        }
    }

    /// <summary>
    /// Returns true whenever this is the current manual stage, held or not. The hold is set only
    /// when the time since ClickTime exceeds CLICK_TIME, and StopForge is sent only if this stage's
    /// world is the one currently shown.
    /// </summary>
    private bool SetManualPoint()
    {
        if (IsCurrentManual())
        {
            if (Singleton<TimeMgr>.Instance.GetTimeStamp(true) - ClickTime > StageMgr.CLICK_TIME)
            {
                IsStopHand = true;
                if (WorldID == Singleton<WorldMgr>.Instance.CurWorldID)
                {
                    Send.SendMsg(SendType.StopForge);
                }
            }
            return true;
        }

        return false;
    }

    protected override void SetAnimState(StageAnimState animState)
    {
        // A repeated state is ignored, so the messages below fire once per real change.
        if (CurAnimState == animState)
        {
            return;
        }
        CurAnimState = animState;
        // Entering GetSword sends CreateSword, and reaching HandUp calls TryCreateSword.
        if (CurAnimState == StageAnimState.GetSword)
        {
            Send.SendMsg(SendType.CreateSword, this);
        }
        else if (CurAnimState == StageAnimState.HandUp)
        {
            TryCreateSword();
        }
        // The view refresh is sent only for the world on screen.
        if (WorldID == Singleton<WorldMgr>.Instance.CurWorldID)
        {
            Send.SendMsg(SendType.RefreshStageItemView, this);
        }
    }

    public float SwordAnimTime()
    {
        // Maps the span after PUT_SWORD_TIME onto 0 to 1, reaching 1 at HAND_UP_SWORD_TIME
        // (10.133333 + 4.666667 = 14.8). Time 12.466667 gives 0.5, and any time before
        // PUT_SWORD_TIME gives 0.
        float animTime = (CurAnimTime - PUT_SWORD_TIME) / 4.666667f;
        if (animTime < 0)
        {
            animTime = 0;
        }
        return animTime;
    }

    public bool IsShowRock()
    {
        // The rock stays visible up to and including HIT_CLEAR_TIME.
        return CurAnimTime <= HIT_CLEAR_TIME;
    }

    public float GetRockAnimTime()
    {
        // Maps 0.13333334 to 0 and HIT_CLEAR_TIME to 1: time 2.633333 gives 2.5 / 5.0 = 0.5. Times
        // below 0.13333334 give negative values.
        return (CurAnimTime - 0.13333334f) / (HIT_CLEAR_TIME - 0.13333334f);
    }

    public bool IsCurrentManual()
    {
        if (!Singleton<StageMgr>.Instance.IsManual(WorldID))
        {
            return false;
        }
        // Manual mode applies only to the stage whose SortIndex equals the world's current stage
        // data level.
        return Singleton<BottomDataMgr>.Instance.GetDatas(WorldID).stageData.DataLevel == SortIndex;
    }

    protected override void ResetAnimTime()
    {
        // Once the time reaches STAGE_ANIM_TIME, it wraps to 0 and the cycle restarts in Mining.
        if (m_curAnimTime >= STAGE_ANIM_TIME)
        {
            m_curAnimTime = 0;
            SetAnimState(StageAnimState.Mining);
        }
    }
    
    protected override void CheckShowEffect()
    {
        // There are three fire windows, each including its start and excluding its end: 4.7 to
        // 6.2667 is index 0, 6.6667 to 7.3333 is index 1, and 7.3667 to 8.6667 is index 2. A time
        // in a gap, such as 6.5, hides the effect.
        if (CurAnimTime >= FIRE_SHOW_1 && CurAnimTime < FIRE_HIDE_1)
        {
            ShowEffect = true;
            ShowEffectIndex = 0;
        }
        else if (CurAnimTime >= FIRE_SHOW_2 && CurAnimTime < FIRE_HIDE_2)
        {
            ShowEffect = true;
            ShowEffectIndex = 1;
        }
        else if (CurAnimTime >= FIRE_SHOW_3 && CurAnimTime < FIRE_HIDE_3)
        {
            ShowEffect = true;
            ShowEffectIndex = 2;
        }
        else
        {
            ShowEffect = false;
        }
    }
}
