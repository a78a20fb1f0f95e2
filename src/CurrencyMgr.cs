using System.Globalization;

/// <summary>
/// Gold and diamonds (super gold), saved on every change. A new player starts with START_GOLD,
/// enough for the first stage upgrade (cost 90).
/// </summary>
public class CurrencyMgr : Singleton<CurrencyMgr>
{
    const string CURRENT_GOLD = "CURRENT_GOLD";
    const string SUPER_GOLD = "SUPER_GOLD";
    const string START_GOLD = "100";

    public BigNumber CurrentGold { get; private set; } = new BigNumber();
    public BigNumber SuperGold { get; private set; } = new BigNumber();

    public void Init()
    {
        CurrentGold = new BigNumber(LocalSave.GetString(CURRENT_GOLD, START_GOLD));
        SuperGold = new BigNumber(LocalSave.GetString(SUPER_GOLD, "0"));
    }

    public void Clear()
    {
    }

    public void AddGold(BigNumber num, GoldType type = GoldType.Gold)
    {
        SetGold(type, GetGold(type) + num);
    }

    /// <summary>
    /// Takes nothing and returns false when there is not enough.
    /// </summary>
    public bool MinusGold(BigNumber num, GoldType type = GoldType.Gold)
    {
        if (!IsEnoughGold(num, type))
            return false;

        SetGold(type, GetGold(type) - num);
        return true;
    }

    public bool IsEnoughGold(BigNumber num, GoldType type)
    {
        return GetGold(type).IsBiggerThan(num);
    }

    BigNumber GetGold(GoldType type)
    {
        return type == GoldType.Diamond ? SuperGold : CurrentGold;
    }

    /// <summary>
    /// Saves the new amount and sends GoldChange or SuperChange.
    /// </summary>
    void SetGold(GoldType type, BigNumber num)
    {
        if (type == GoldType.Diamond)
        {
            SuperGold = num;
            LocalSave.SetString(SUPER_GOLD, ToSaveString(num));
            Send.SendMsg(SendType.SuperChange);
        }
        else
        {
            CurrentGold = num;
            LocalSave.SetString(CURRENT_GOLD, ToSaveString(num));
            Send.SendMsg(SendType.GoldChange);
        }
    }

    /// <summary>
    /// Round-trip text that new BigNumber(string) reads back exactly.
    /// </summary>
    static string ToSaveString(BigNumber num)
    {
        return num.Value.ToString("R", CultureInfo.InvariantCulture);
    }
}
