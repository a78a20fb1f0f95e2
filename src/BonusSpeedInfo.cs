using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Speed bonus lasting 30 seconds; remaining time is restored from LocalSave under "BonusSpeed".
/// </summary>
public class BonusSpeedInfo : BonusInfo {

    public BonusSpeedInfo() {
        sendType = SendType.GlobalSpeedChange;
        BonusType = BonusType.Speed;
        saveKey = "BonusSpeed";

        IconName = "icon_Speed";
        TotalUpTime = 30f;
        m_bonusTime = LocalSave.GetFloat(saveKey, 0f);

        defaultGlobalValue = 1f;
        UpGlobalValue = defaultGlobalValue * upgradeMul;
        // A saved remaining time above zero resumes the boosted value at startup.
        isBonusUp = BonusTime > 0f;
        globalValue = isBonusUp ? UpGlobalValue : defaultGlobalValue;
    }

    public override bool CanReward() {
        return true;
    }

    public override bool CanShow() {
        return true;
    }

    public override void Reward() {
        base.Reward();
    }
}
