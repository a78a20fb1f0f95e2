using UnityEngine;

/// <summary>
/// World button: badge while a world can be unlocked and paid for; opens WorldWindow.
/// </summary>
public class AccessoryWorld : AccessoryButtonProxy
{
    public AccessoryWorld(GameObject btn, AccessoryType type) : base(btn, type)
    {
    }

    protected override TeachType GetTeachType()
    {
        return TeachType.World;
    }

    protected override bool HasTip()
    {
        return Singleton<WorldMgr>.Instance.IsCanUnlock();
    }

    protected override void OnClick()
    {
        Singleton<WindowMgr>.Instance.OpenWindow<WorldWindow>();
    }
}
