/*
 * Sets up a timed Speed bonus through InitTimedBonus, always allows showing and rewarding, and
 * rewards exactly as the base does.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusSpeedInfo : BonusInfo {

    public BonusSpeedInfo() {
        InitTimedBonus(SendType.GlobalSpeedChange, BonusType.Speed, "BonusSpeed", "icon_Speed");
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
