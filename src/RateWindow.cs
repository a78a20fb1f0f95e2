/*
 * Asks the player whether they like the game, using localized text. The rate button opens the
 * platform's rating flow through HWManager, sends AlreadyRate and closes the window, while the
 * close button only closes it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RateWindow : BaseWindowWrapper<RateWindow>
{
    private Button btnClose;
    private Button btnSure;

    private Text txtDes;

    /// <summary>
    /// This English sentence is the key passed to RefLanguage, not text shown directly.
    /// </summary>
    private string questionKey = "Do you like our game?";

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/txtDes");
    }
    protected override void OnOpen()
    {
        // The text is localized again on every opening, so a language change takes effect the next
        // time the window opens.
        Refresh();
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnSure.onClick.AddListener(OnBtnRateClick);
    }
    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnSure.onClick.RemoveListener(OnBtnRateClick);
    }

    private void Refresh()
    {
        txtDes.text = RefLanguage.GetValue(questionKey);
    }

    private void OnBtnRateClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        SingletonMonoBehavior<HWManager>.Instance.OpenRate();
        // The message goes out before the window closes, so listeners get it while the window is
        // still open.
        Send.SendMsg(SendType.AlreadyRate);

        Singleton<WindowMgr>.Instance.CloseWindow<RateWindow>();
    }
    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<RateWindow>();
    }
}
