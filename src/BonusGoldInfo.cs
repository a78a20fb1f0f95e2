/// <summary>
/// Gold bonus lasting 30 seconds; remaining time is restored from LocalSave under "BonusGold".
/// </summary>
public class BonusGoldInfo : BonusInfo {

    public BonusGoldInfo() {
        sendType = SendType.GlobalGoldChange;
        BonusType = BonusType.Gold;
        saveKey = "BonusGold";

        IconName = "icon_Gold";
        TotalUpTime = 30f;
        m_bonusTime = LocalSave.GetFloat(saveKey, 0f);

        defaultGlobalValue = 1f;
        UpGlobalValue = defaultGlobalValue * upgradeMul;
        isBonusUp = BonusTime > 0f;
        globalValue = isBonusUp ? UpGlobalValue : defaultGlobalValue;
    }
}
