/// <summary>
/// Gold bonus lasting 30 seconds; remaining time is restored from LocalSave under "BonusGold".
/// </summary>
public class BonusGoldInfo : BonusInfo {

    public BonusGoldInfo() {
        InitTimedBonus(SendType.GlobalGoldChange, BonusType.Gold, "BonusGold", "icon_Gold");
    }
}
