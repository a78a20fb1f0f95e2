/*
 * The queue length upgrade for one world sets defaultAttribute 4, addAttribute 1, base cost 280
 * and max level 15. It reads its saved level from "Queue_Length" plus the world ID, defaulting to
 * 0.
 */
using UnityEngine;

public class QueueLengthInfo : QueueInfo
{
    const string QUEUE_DATA = "Queue_Length";
    public QueueLengthInfo(int _worldID) : base(_worldID)
    {
    }

    protected override void InitData()
    {
        defaultAttribute = 4;
        addAttribute = 1;
        defaultCost = 280;
        maxLevel = 15;
        
        StrDes = "Queue";
        desLogName = "Queue";

        CurQueueType = QueueType.QueueLength;

        saveKey = QUEUE_DATA;
        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);
    }

    /// <summary>
    /// The label pairs the localized text with the current GetAttribute value.
    /// </summary>
    public override string GetAttributeDes()
    {
        return $"{RefLanguage.GetValue("More Human")} x{GetAttribute()}";
    }
}
