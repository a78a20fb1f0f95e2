/*
 * The shared base for a world's three queue upgrades. Subclasses set their numbers and save key in
 * InitData, and this class buys a level and prices it.
 */
using UnityEngine;

public abstract class QueueInfo:BottomDataInfo
{
    /// <summary>
    /// 当前优化类型
    /// </summary>
    public QueueType CurQueueType { get; protected set; }

    public QueueInfo(int _worldID) : base(_worldID)
    {
        eventLogName = "station";
    }

    /// <summary>
    /// The gold is taken before DataLevel rises, so the player pays the current level's price. The
    /// QueueInfoChange message carries the world ID, so listeners such as GroundMgr react only for
    /// their own world.
    /// </summary>
    public override void Unlock()
    {
        CurrencyMgr.Instance.MinusGold(GetCost());
        SettingsMgr.Instance.PlayVibrate();
        DataLevel++;
        Send.SendMsg(SendType.QueueInfoChange, new object[] { WorldID });
    }

    public override BigNumber GetCost()
    {
        // Cost = defaultCost * (level+2)^costExponent * 1000^worldID, so each world costs 1000x the one
        // before at the same level.
        var costMulPow = Mathf.Pow(DataLevel + 2, costExponent);
        double pow = ToolMgr.Pow(STATION_COST_MUL, WorldID);
        BigNumber worldCost = new BigNumber(defaultCost);
        worldCost.Times(costMulPow).Times(pow);
        return worldCost;
    }

    /// <summary>
    /// The icon name is "Wait_" plus StrDes, for example "Wait_Shop" for capacity.
    /// </summary>
    public string GetIconDes()
    {
        return "Wait_" + StrDes;
    }
    public string GetTitleDes()
    {
        return RefLanguage.GetValue(StrDes);
    }
}
