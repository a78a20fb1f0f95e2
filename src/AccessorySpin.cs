using UnityEngine;

/// <summary>
/// Spin button: badge while the first free spin or a daily free spin is left; opens SpinWindow.
/// The Spin teach step is counted by the first spin itself (SpinMgr).
/// </summary>
public class AccessorySpin : AccessoryButtonProxy
{
    public AccessorySpin(GameObject btn, AccessoryType type) : base(btn, type)
    {
    }

    protected override TeachType GetTeachType()
    {
        return TeachType.Spin;
    }

    protected override bool HasTip()
    {
        return Singleton<SpinMgr>.Instance.FirstSpin || Singleton<SpinMgr>.Instance.IsDailyFree();
    }

    protected override void OnClick()
    {
        Singleton<WindowMgr>.Instance.OpenWindow<SpinWindow>();
    }
}
