/*
 * The capacity upgrade for one world's queue sets defaultAttribute 3, addAttribute 1, base cost
 * 250 and max level 21. It loads its level from local save under the key plus world ID, so world 2
 * reads "Queue_Capacity2" and defaults to 0.
 */
using UnityEngine;

public class QueueCapacityInfo : QueueInfo
{
    const string CAPACITY_DATA = "Queue_Capacity";

    public QueueCapacityInfo(int _worldID) : base(_worldID)
    {
    }

    protected override void InitData()
    {
        defaultAttribute = 3;
        addAttribute = 1;
        defaultCost = 250;
        maxLevel = 21;
        
        StrDes = "Shop";
        desLogName = "capacity";

        CurQueueType = QueueType.Capacity;

        saveKey = CAPACITY_DATA;
        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);
    }

    /// <summary>
    /// The label pairs the localized text with the current GetAttribute value.
    /// </summary>
    public override string GetAttributeDes()
    {
        return string.Format("{0} x{1}",RefLanguage.GetValue("Customer Capacity"), GetAttribute());
    }
}
