/// <summary>
/// A timed bonus: while its time runs, GetGlobalValue gives UpGlobalValue instead of the default.
/// The remaining time is saved under saveKey, so a running bonus resumes after a restart.
/// </summary>
public abstract class BonusInfo
{
    protected SendType sendType;
    /// <summary>
    /// Also sent when the time runs out; 0 means none.
    /// </summary>
    protected SendType overSendType;

    public BonusType BonusType { get; protected set; }

    protected string saveKey;
    protected string IconName;

    protected float TotalUpTime;
    protected float m_bonusTime;
    /// <summary>
    /// Every set saves and sends BonusTimeChange with this info.
    /// </summary>
    public float BonusTime
    {
        get { return m_bonusTime; }
        set
        {
            m_bonusTime = value;
            LocalSave.SetFloat(saveKey, value);
            Send.SendMsg(SendType.BonusTimeChange, this);
        }
    }

    protected float defaultGlobalValue = 1f;
    protected float UpGlobalValue;
    protected float globalValue = 1f;
    public bool isBonusUp;
    protected float upgradeMul = 2f;
    /// <summary>
    /// Boost time that fills the boost bar: five rewards of 120 s.
    /// </summary>
    protected float maxBoostTime = 600f;

    /// <summary>
    /// Sets up a 30-second x2 bonus whose remaining time is restored from LocalSave under saveKey.
    /// </summary>
    protected void InitTimedBonus(SendType _sendType, BonusType _bonusType, string _saveKey, string _iconName)
    {
        sendType = _sendType;
        BonusType = _bonusType;
        saveKey = _saveKey;
        IconName = _iconName;
        TotalUpTime = 30f;
        m_bonusTime = LocalSave.GetFloat(saveKey, 0f);

        defaultGlobalValue = 1f;
        UpGlobalValue = defaultGlobalValue * upgradeMul;
        // A saved remaining time above zero resumes the boosted value at startup.
        isBonusUp = BonusTime > 0f;
        globalValue = isBonusUp ? UpGlobalValue : defaultGlobalValue;
    }

    public virtual bool CanReward()
    {
        return true;
    }

    public virtual bool CanShow()
    {
        return true;
    }

    /// <summary>
    /// Starts the bonus for its full time, replacing any time left.
    /// </summary>
    public virtual void Reward()
    {
        globalValue = UpGlobalValue;
        isBonusUp = true;
        BonusTime = TotalUpTime;
        Send.SendMsg(sendType);
    }

    /// <summary>
    /// Remaining part of the full time, 1 just after a reward.
    /// </summary>
    public virtual float GetProgress()
    {
        return BonusTime / TotalUpTime;
    }

    public float GetGlobalValue()
    {
        return globalValue;
    }

    /// <summary>
    /// Called every frame by BonusMgr; at 0 the bonus ends and the default value is back.
    /// </summary>
    public void OnUpdate(float dt)
    {
        if (BonusTime <= 0f)
            return;

        if (BonusTime > dt)
        {
            BonusTime -= dt;
            return;
        }

        globalValue = defaultGlobalValue;
        isBonusUp = false;
        BonusTime = 0f;
        Send.SendMsg(sendType);
        if (overSendType != 0)
            Send.SendMsg(overSendType);
    }
}
