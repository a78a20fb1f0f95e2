using UnityEngine;

/// <summary>
/// Queue button: badge while a queue upgrade of the current world is affordable; opens
/// QueueWindow.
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
        Singleton<WindowMgr>.Instance.OpenWindow<QueueWindow>();
    }
}
