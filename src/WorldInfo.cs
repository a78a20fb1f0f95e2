/*
 * Tracks one world's saved flags, unlock state and customer spawning. Flag setters write through
 * to LocalSave under a key suffixed with the world id, and the constructor reads them back before
 * computing the state. SetState derives Lock, CanUnlock, Unlock or InUse from the unlock flag,
 * player grade and current world, and most getters and the spawning code branch on that state.
 * StartBattle or TryUnlock spawns an opening wave once, after which OnUpdate periodically requests
 * single customers until the queue is full.
 */
using UnityEngine;

public class WorldInfo
{
    private bool isInitHuman;
    private float curTime = 0;
    private float creatorHumanTime = 0;

    private const float TOTAL_CREATE_HUMAN_TIME = 15f;

    private readonly int m_worldId;
    public int WorldID { get { return m_worldId; } }

    public string WorldName { get; private set; }


    /// <summary>
    /// Indexed by world id; an id past the end leaves WorldName null and logs an error in the
    /// constructor.
    /// </summary>
    private string[] nameArr = new string[] { "Village", "Water Town", "Desert Town", "Snow City", "Castle" };

    WorldState m_worldState;
    public WorldState CurWorldState
    {
        get
        {
            return m_worldState;
        }
        set
        {
            m_worldState = value;
        }
    }

    private const string SHOW_NEAR_VIEW = "SHOW_NEAR_VIEW";
    private bool m_showNearView;
    public bool ShowNearView
    {
        get
        {
            return m_showNearView;
        }
        set
        {
            m_showNearView = value;
            // Saved per world, e.g. world 2 uses key SHOW_NEAR_VIEW2; only a change on the current
            // world is broadcast.
            LocalSave.SetBool(SHOW_NEAR_VIEW + WorldID, value);
            if (WorldID == Singleton<WorldMgr>.Instance.CurWorldID)
            {
                Send.SendMsg(SendType.ShowNearViewChange, value);
            }
        }
    }


    private const string UNLOCK_WORLD_KEY = "Unlock_World_Key";
    private bool m_isUnlocked;
    public bool IsUnlocked
    {
        get
        {
            return m_isUnlocked;
        }
        set
        {
            m_isUnlocked = value;
            LocalSave.SetBool(UNLOCK_WORLD_KEY + WorldID, value);
        }
    }

    private const string SAVE_TIP_KEY = "Wolrd_Tip";
    private bool m_isTip;
    public bool IsTip
    {
        get
        {
            return m_isTip;
        }
        set
        {
            m_isTip = value;
            LocalSave.SetBool(SAVE_TIP_KEY + WorldID, value);
        }
    }

    public WorldInfo(int _worldId)
    {
        m_worldId = _worldId;

        // Defaults apply when nothing is saved: tips on, near view on, world locked.
        m_isTip = LocalSave.GetBool(SAVE_TIP_KEY + WorldID, true);
        m_isUnlocked = LocalSave.GetBool(UNLOCK_WORLD_KEY + WorldID, false);
        m_showNearView = LocalSave.GetBool(SHOW_NEAR_VIEW + WorldID, true);

        if (nameArr.Length > WorldID)
        {
            WorldName = nameArr[WorldID];
        }
        else
        {
            Debug.LogErrorFormat("WorldID {0} is out of name array", WorldID);
        }

        SetState();
    }

    public void StartBattle()
    {
        creatorHumanTime = GetCreateTime();
        InitHuman();
        SetState();
    }

    public void Refresh()
    {
        SetState();
    }

    private void InitHuman()
    {
        // Set before any message is sent, so each instance spawns its opening wave at most once.
        // It only runs while the world is Unlock or InUse.
        if (isInitHuman) return;
        if (CurWorldState == WorldState.Unlock || CurWorldState == WorldState.InUse)
        {
            isInitHuman = true;
            int stageCount = (int)Singleton<StageMgr>.Instance.GetMaxStageCount(WorldID);
            // Integer Random.Range excludes its maximum, so with 20 stages the cap is 10 and the
            // wave holds 4 to 9 customers.
            int randomNum = Random.Range(4, (int)(stageCount / 2f));

            for (int i = 0; i < randomNum; i++)
            {
                Send.SendMsg(SendType.CreateCustomer, WorldID, true);
            }
        }
    }
    public void OnUpdate()
    {
        if (CurWorldState == WorldState.Unlock || CurWorldState == WorldState.InUse)
        {
            UpdateCreatorCustomer();
        }
    }

    private void UpdateCreatorCustomer()
    {
        // Timed spawning waits for the opening wave, and the timer pauses while the entered
        // customers reach the queue length.
        if (!isInitHuman) return;
        if (IsEnterCustomerFull()) return;

        // Time is scaled by the combined speed, so a speed of 2 fills a 5-second interval in 2.5
        // real seconds.
        curTime += Time.deltaTime * GetGlobalSpeed();

        if (curTime >= creatorHumanTime)
        {
            // The counter resets to zero instead of keeping the overshoot, and a fresh random
            // interval is drawn for each spawn.
            curTime = 0;
            creatorHumanTime = GetCreateTime();
            Send.SendMsg(SendType.CreateCustomer, WorldID, false);
        }
    }

    public void SetState()
    {
        // World 0 counts as unlocked; this also writes its flag to LocalSave on every call.
        if (WorldID == 0)
            IsUnlocked = true;

        if (IsUnlocked)
        {
            // An unlocked world is InUse only while it is WorldMgr's current world.
            CurWorldState = WorldID == Singleton<WorldMgr>.Instance.CurWorldID ? WorldState.InUse : WorldState.Unlock;
        }
        else if (Singleton<GradeMgr>.Instance.CurGrade >= GetUnlockLevel())
        {
            CurWorldState = WorldState.CanUnlock;
        }
        else
        {
            CurWorldState = WorldState.Lock;
        }
    }

    public string GetIconName(bool isLock)
    {
        return string.Format("flag_{0}", isLock ? "Lock" : WorldName);
    }

    public string GetWorldName()
    {
        if (CurWorldState == WorldState.Lock)
        {
            return "???";
        }
        return WorldName;
    }

    public string GetStationEarnDes()
    {
        if (CurWorldState == WorldState.Lock || CurWorldState == WorldState.CanUnlock)
        {
            return "???";
        }
        return string.Format("${0}/{1}", GetWorldEarn().ToRoundString(), RefLanguage.GetValue("min"));
    }

    public BigNumber GetWorldEarn()
    {
        float timesValue = Singleton<StageMgr>.Instance.GetMinuteEarnTimes(WorldID);
        BigNumber baseEarn = Singleton<CustomerMgr>.Instance.GetBaseEarn(WorldID);
        return baseEarn.Times(timesValue);
    }

    public int GetUnlockLevel()
    {
        // The required grade grows linearly, e.g. world 3 needs grade 3 * WORLD_LEVEL.
        return WorldMgr.WORLD_LEVEL * WorldID;
    }

    public RefWorld GetCurRefWorld()
    {
        // Config ids start at 1001, so world 2 reads record 1003.
        return RefWorld.GetRef(1001 + WorldID);
    }

    public bool CanUnlock()
    {
        if (CurWorldState != WorldState.CanUnlock)
        {
            return false;
        }

        BigNumber costNum = GetCost();
        return costNum <= Singleton<CurrencyMgr>.Instance.CurrentGold;
    }

    public BigNumber GetCost()
    {
        RefWorld refData = GetCurRefWorld();
        return new BigNumber(refData.CostNum, refData.CostUnits);
    }

    public string GetIconDes()
    {
        if (WorldID == 0)
        {
            return string.Format("World_0_Unlock");
        }
        string lockAndUnlockStr = (CurWorldState == WorldState.Unlock || CurWorldState == WorldState.InUse) ? "Unlock" : "Lock";
        return string.Format("World_{0}_{1}", WorldID, lockAndUnlockStr);
    }

    public string GetCostDes()
    {
        return GetCost().To3LengthString();
    }

    public bool IsChoosing()
    {
        return WorldID == Singleton<WorldMgr>.Instance.CurWorldID;
    }

    public float GetUnlockProgress()
    {
        // Progress runs from grade 1 up to the unlock grade, e.g. grade 6 toward an unlock grade
        // of 11 gives 5 / 10 = 0.5.
        float curLevel = Singleton<GradeMgr>.Instance.CurGrade - 1f;
        float toLevel = GetUnlockLevel() - 1;
        return curLevel / toLevel;
    }

    public string GetUnlockProgressDes()
    {
        return RefLanguage.GetValue("Unlcok") + " " + (GetUnlockProgress() * 100).ToString("0") + "%";
    }

    public string GetUnlockDes()
    {
        return string.Format("{0} {1} {2}", RefLanguage.GetValue("Level"), GetUnlockLevel(), RefLanguage.GetValue("Unlcok"));
    }

    public bool TryUnlock()
    {
        if (CanUnlock())
        {
            // Gold is spent before the flag is set; SetState then moves the world to Unlock, or
            // InUse if it is already current, so TryChoose can switch to it, and the opening wave
            // starts if StartBattle has not already run it.
            Singleton<CurrencyMgr>.Instance.MinusGold(GetCost(), GoldType.Gold);
            IsUnlocked = true;
            SetState();
            TryChoose();
            if (!isInitHuman) InitHuman();
            return true;
        }

        return false;
    }

    private bool IsEnterCustomerFull()
    {
        // The queue's length attribute caps how many customers may have entered this world at
        // once.
        int maxEnter = (int)Singleton<QueueMgr>.Instance.GetQueueData(WorldID).lengthInfo.GetAttribute();
        return Singleton<CustomerMgr>.Instance.GetEnterCustomerCount(WorldID) >= maxEnter;
    }


    public float GetCreateTime()
    {
        float offset = 1f;
        float minValue = 0.8f;
        QueueData queueData = Singleton<QueueMgr>.Instance.GetQueueData(WorldID);
        // The interval is 15 divided by the customers attribute plus up to one second of jitter
        // either way, floored at 0.8; e.g. an attribute of 5 gives 2 to 4 seconds.
        float createTime = TOTAL_CREATE_HUMAN_TIME / queueData.customersInfo.GetAttribute() + Random.Range(-offset, offset);
        createTime = createTime < minValue ? minValue : createTime;
        return createTime;
    }

    public void TryChoose()
    {
        if (CurWorldState == WorldState.Unlock)
        {
            Send.SendMsg(SendType.ChooseWorld, WorldID);
            // Only an Unlock world is chosen, since an InUse one is already current; the window
            // closes after the choice is broadcast.
            Singleton<WindowMgr>.Instance.CloseWindow<WorldWindow>();
        }
    }

    public float GetGlobalSpeed()
    {
        float baseV = Singleton<BottomDataMgr>.Instance.GetDatas(WorldID).speedData.GetAttribute();

        float bonusV = Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.Speed);

        float clickV = Singleton<PlayerMgr>.Instance.GetClickSpeed(true);

        // The factors multiply, e.g. base 1.5, bonus 2 and click 1 give 3.
        return baseV * bonusV * clickV;
    }
}
