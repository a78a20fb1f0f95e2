using UnityEngine;

/// <summary>
/// Refit button: badge while a refit of the current world can be bought; opens RefitWindow.
/// </summary>
public class AccessoryRefit : AccessoryButtonProxy
{
    public AccessoryRefit(GameObject btn, AccessoryType type) : base(btn, type)
    {
    }

    protected override TeachType GetTeachType()
    {
        return TeachType.Refit;
    }

    protected override bool HasTip()
    {
        return Singleton<RefitMgr>.Instance.IsCanUnlock(Singleton<WorldMgr>.Instance.CurWorldID);
    }

    protected override void OnClick()
    {
        Singleton<WindowMgr>.Instance.OpenWindow<RefitWindow>();
    }
}
