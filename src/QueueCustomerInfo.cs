/*
 * The customer upgrade for one world's queue sets defaultAttribute 10, addAttribute 1, base cost
 * 320 and max level 20. It reads its saved level from "Queue_Customers" plus the world ID,
 * defaulting to 0.
 */
using UnityEngine;

public class QueueCustomerInfo : QueueInfo
{
    const string CUSTOMERS_DATA = "Queue_Customers";

    public QueueCustomerInfo(int _worldID) : base(_worldID)
    {
    }

    protected override void InitData()
    {
        defaultAttribute = 10;
        addAttribute = 1;
        defaultCost = 320;
        maxLevel = 20;

        StrDes = "Customers";
        desLogName = "customers";

        CurQueueType = QueueType.Customer;

        saveKey = CUSTOMERS_DATA;
        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);
    }

    /// <summary>
    /// Unlike the other queue upgrades, this shows DataLevel + 1, so level 0 reads "x1".
    /// </summary>
    public override string GetAttributeDes()
    {
        return string.Format("{0} x{1}", RefLanguage.GetValue("Frequency"), DataLevel + 1);
    }
}
