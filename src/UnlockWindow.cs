/*
 * Announces a newly unlocked road or refit. The road sprite is loaded once in InitCtrl, while the
 * refit icon is looked up on each call from the RefitInfo. Either button plays a click and closes
 * the window. For a refit it first sends RefitInfoChange with the world ID and the refit ID as a
 * string. OnClose then clears refitInfo, so a later road unlock cannot resend the old refit.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockWindow : BaseWindowWrapper<UnlockWindow> {
    Text txtDes;
    Image imgIcon;

    Button btnClose;
    Button btnSure;

    Sprite spRoad;
    UnlockType unlockType;
    RefitInfo refitInfo;

    protected override void InitCtrl() {
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/content/txtDes");
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/content/imgIcon");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");

        // Road unlocks reuse this cached sprite rather than loading it on each call.
        spRoad = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "icon_Road");
    }

    protected override void OnOpen() {

    }

    protected override void OnClose() {
        base.OnClose();
        refitInfo = null;
    }

    public void SetData(UnlockType type) {
        unlockType = type;
        // Types other than Road leave the previous text and icon in place.
        if (type == UnlockType.Road)
        {
            txtDes.text = RefLanguage.GetValue("Unlock a new road!");
            imgIcon.sprite = spRoad;
        }
    }

    public void SetData(RefitInfo _refitInfo) {
        refitInfo = _refitInfo;
        // Fixing the type to Refit here is what makes OnBtnCloseClick send the change message.
        unlockType = UnlockType.Refit;

        txtDes.text = RefLanguage.GetValue("Unlock a new refit!");
        // The icon name is "Tip" followed by the refit's icon description.
        ToolMgr.SetSprite(imgIcon, "Tip" + refitInfo.GetIconDes(), "UI");
    }

    protected override void InitMsg() {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnSure.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg() {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnSure.onClick.RemoveListener(OnBtnCloseClick);
    }

    void OnBtnCloseClick() {
        if (unlockType == UnlockType.Refit && refitInfo != null)
        {
            // The refit ID is joined with an empty string so it is sent as text.
            Send.SendMsg(SendType.RefitInfoChange, refitInfo.WorldID, refitInfo.refRefit.RefitID + "");
        }

        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<UnlockWindow>();
    }
}
