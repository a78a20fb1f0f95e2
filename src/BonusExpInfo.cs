/// <summary>
/// Experience bonus lasting 30 seconds; remaining time is restored from LocalSave under "BonusExp".
/// </summary>
public class BonusExpInfo : BonusInfo {

    public BonusExpInfo() {
        sendType = SendType.GlobalExpChange;
        BonusType = BonusType.Exp;
        saveKey = "BonusExp";

        IconName = "icon_Exp";
        TotalUpTime = 30f;
        m_bonusTime = LocalSave.GetFloat(saveKey, 0f);

        defaultGlobalValue = 1f;
        UpGlobalValue = defaultGlobalValue * upgradeMul;
        isBonusUp = BonusTime > 0f;
        globalValue = isBonusUp ? UpGlobalValue : defaultGlobalValue;
    }
}
