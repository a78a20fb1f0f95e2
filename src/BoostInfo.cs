/*
 * Boost bonus that adds 120 seconds per reward. The constructor restores the remaining time saved
 * under RewardPermanent and applies the raised value (1 × upgradeMul) if any time is left.
 * Progress is the remaining time over maxBoostTime.
 */
using UnityEngine;

public class BoostInfo : BonusInfo {

    private const float REWARD_BOOST_TIME = 120f;
    public BoostInfo() {

        sendType = SendType.GlobalBoostChange;
        BonusType = BonusType.Boost;
        overSendType = SendType.BoostOver;

        saveKey = "RewardPermanent";

        TotalUpTime = REWARD_BOOST_TIME;
        m_bonusTime = LocalSave.GetFloat(saveKey, 0f);

        defaultGlobalValue = 1f;
        UpGlobalValue = defaultGlobalValue * upgradeMul;
        isBonusUp = BonusTime > 0f;
        globalValue = isBonusUp ? UpGlobalValue : defaultGlobalValue;
    }

    public override bool CanReward() {
        return true;
    }

    public override bool CanShow() {
        return true;
    }

    public override float GetProgress() {
       return BonusTime / maxBoostTime;
    }

    public override void Reward() {

        globalValue = UpGlobalValue;
        // Adds to the remaining time instead of resetting it.
        BonusTime += TotalUpTime;
        isBonusUp = true;

        Singleton<BonusMgr>.Instance.BoostCount++;

        Send.SendMsg(sendType);
    }
}
