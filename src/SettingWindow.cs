using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings popup with the sound and vibration toggles. The toggles set themselves up when the
/// window first shows (their Awake and OnEnable), so getting them here is all they need.
/// </summary>
public class SettingWindow : BaseWindowWrapper<SettingWindow>
{
    private Button btnClose;

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        Util.GetChildControl<SoundProxy>(gameObject, "Root/btnSound");
        Util.GetChildControl<VibrateProxy>(gameObject, "Root/btnVibrate");
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
    }

    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<SettingWindow>();
    }
}
