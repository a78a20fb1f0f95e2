/// <summary>
/// Experience bonus lasting 30 seconds; remaining time is restored from LocalSave under "BonusExp".
/// </summary>
public class BonusExpInfo : BonusInfo {

    public BonusExpInfo() {
        InitTimedBonus(SendType.GlobalExpChange, BonusType.Exp, "BonusExp", "icon_Exp");
    }
}
