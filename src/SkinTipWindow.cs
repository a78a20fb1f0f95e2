/*
 * Popup that shows a skin's character icon and the income bonus it grants. Both of its buttons
 * play a click and close the window. SetData relies on the controls that InitCtrl has already
 * looked up.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class SkinTipWindow : BaseWindowWrapper<SkinTipWindow>
{
    Button btnClose;
    Button btnSure;
    Image imgIcon;
    Text txtDes;

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/content/imgIcon");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/content/txtDes");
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
        btnClose.onClick.AddListener(OnBtnClose);
        // Confirm and close share one handler, so both simply dismiss the popup.
        btnSure.onClick.AddListener(OnBtnClose);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnClose);
        btnSure.onClick.RemoveListener(OnBtnClose);
    }

    public void SetData(SkinInfo skinInfo)
    {
        ToolMgr.SetSprite(imgIcon, "char" + skinInfo.CurRefSkin.SkinID, "charIcon", false);
        imgIcon.SetNativeSize();
        // GetValue is a fraction that becomes a whole percent with invariant digits; for example,
        // 0.25 gives "25%".
        string percentText = string.Format("{0}%", (skinInfo.GetValue() * 100).ToString("0",CultureInfo.InvariantCulture));
        // The English sentence is the localization key, and the percent is inserted into whatever
        // translation comes back.
        txtDes.text = string.Format(RefLanguage.GetValue("{0} more income on the swords I produce"), percentText);
    }

    void OnBtnClose()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click, false);
        Singleton<WindowMgr>.Instance.CloseWindow<SkinTipWindow>();
    }

}
