using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One feature button of the top bar (a plain class, not a component). It shows once the world 0
/// stage level reaches its teach step's level, shows its "imgTip" badge while there is something
/// to do, and a click opens its window.
/// </summary>
public abstract class AccessoryButtonProxy
{
    private GameObject btnGO;
    private GameObject tipGO;

    public AccessoryType CurAccessoryType { get; private set; }

    protected AccessoryButtonProxy(GameObject btn, AccessoryType type)
    {
        btnGO = btn;
        CurAccessoryType = type;
        tipGO = Util.GetChildControl<RectTransform>(btn, "imgTip").gameObject;
        btn.GetComponent<Button>().onClick.AddListener(OnBtnClick);
        // The panel does no refresh of its own when it opens.
        Refresh(true);
    }

    protected abstract TeachType GetTeachType();

    /// <summary>
    /// True when the badge should show.
    /// </summary>
    protected abstract bool HasTip();

    protected abstract void OnClick();

    /// <summary>
    /// A missing teach step leaves the button always shown. With isRefreshTip the badge is
    /// refreshed too.
    /// </summary>
    public void Refresh(bool isRefreshTip)
    {
        TeachInfo teachInfo = Singleton<TeachMgr>.Instance.GetTeachInfo(GetTeachType());
        Util.SetActiveExten(btnGO, teachInfo == null || teachInfo.IsEnoughLevel());
        if (isRefreshTip)
        {
            RefreshTip();
        }
    }

    public void RefreshTip()
    {
        Util.SetActiveExten(tipGO, HasTip());
    }

    private void OnBtnClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        OnClick();
    }
}
