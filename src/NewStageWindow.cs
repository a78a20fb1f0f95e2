/*
 * Shows an icon chosen by the caller through SetData and closes itself with a click sound when
 * either of its two buttons is pressed. SetData writes to imgIcon, so it only works after InitCtrl
 * has fetched the controls.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新关卡窗口
/// </summary>
public class NewStageWindow : BaseWindowWrapper<NewStageWindow>
{
    private Image imgIcon;
    private Button btnClose;
    private Button btnSure;

    protected override void InitCtrl()
    {
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/content/imgIcon");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
    }
    protected override void OnOpen()
    {
    }
    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        // Both buttons share one handler, so confirming and closing behave exactly alike.
        btnSure.onClick.AddListener(OnBtnCloseClick);
    }
    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnSure.onClick.RemoveListener(OnBtnCloseClick);
    }
    public void SetData(string iconName)
    {
        // The sprite is looked up by name in the "UI" set.
        ToolMgr.SetSprite(imgIcon,iconName,"UI");
    }
    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<NewStageWindow>();
    }
}
