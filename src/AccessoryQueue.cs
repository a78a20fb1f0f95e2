using UnityEngine;

/// <summary>
/// Queue button: badge while a queue upgrade of the current world is affordable; a click asks
/// QueueMgr for QueueWindow.
/// </summary>
public class AccessoryQueue : AccessoryButtonProxy
{
    public AccessoryQueue(GameObject btn, AccessoryType type) : base(btn, type)
    {
    }

    protected override TeachType GetTeachType()
    {
        return TeachType.Queue;
    }

    protected override bool HasTip()
    {
        return Singleton<QueueMgr>.Instance.CanUpgrade();
    }

    protected override void OnClick()
    {
        // QueueMgr opens QueueWindow on this message.
        Send.SendMsg(SendType.OnQueueStationClick);
    }
}
