/*
 * Offer popup for the fly bonus, laid out by the Free_Fly_Key flag in BonusMgr. While that flag is
 * unspent, the first press is free, so a hand shows and the ad icon and sure button are hidden.
 * The fly button broadcasts FlyBonusClick, marks the flag spent and closes the window. The sure
 * button shows an interstitial and closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlyTipWindow : BaseWindowWrapper<FlyTipWindow>
{
    private Button btnFly;
    private Button btnSure;
    private RectTransform handRT;
    private RectTransform collectRT;
    private Image imgAD;
    private Text txtGold;

    protected override void InitCtrl()
    {
        btnFly = Util.GetChildControl<Button>(gameObject, "Root/btn/btnFly");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btn/btnSure");
        txtGold = Util.GetChildControl<Text>(gameObject, "Root/img/gold/txtGold");
        imgAD = Util.GetChildControl<Image>(gameObject, "Root/btn/btnFly/imgAD");
        collectRT = Util.GetChildControl<RectTransform>(gameObject, "Root/btn/btnFly/txtCollect");
        handRT = Util.GetChildControl<RectTransform>(gameObject, "Root/hand");
    }

    protected override void OnOpen()
    {
        // AlreadyFree returning true means the free use is gone, so _hasFree is its inverse.
        bool _hasFree = !Singleton<BonusMgr>.Instance.AlreadyFree("Free_Fly_Key");
        Util.SetActiveExten(imgAD.gameObject, !_hasFree);
        Util.SetActiveExten(btnSure.gameObject, !_hasFree);
        // With the ad icon hidden the label sits at zero; otherwise it moves 19 units left, beside
        // the visible icon.
        collectRT.anchoredPosition = _hasFree ? Vector2.zero : new Vector2(-19, 0);
        Util.SetActiveExten(handRT.gameObject, _hasFree);
        txtGold.text = Singleton<BonusMgr>.Instance.flyNum.ToRoundString();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void InitMsg()
    {
        btnFly.onClick.AddListener(OnBtnFlyClick);
        btnSure.onClick.AddListener(OnBtnSureClick);
    }

    protected override void ClearMsg()
    {
        btnFly.onClick.RemoveListener(OnBtnFlyClick);
        btnSure.onClick.RemoveListener(OnBtnSureClick);
    }


    private void OnBtnFlyClick()
    {
        // Logged only when the free use was already spent, which is checked before SetHasFree
        // below marks it.
        if (Singleton<BonusMgr>.Instance.AlreadyFree("Free_Fly_Key"))
        {
            Singleton<GameAnalytics>.Instance.Log_Event("open_fly_window");
        }

        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Send.SendMsg(SendType.FlyBonusClick);
        // Set on every press, so each later open shows the ad layout.
        Singleton<BonusMgr>.Instance.SetHasFree("Free_Fly_Key", true);

        Singleton<WindowMgr>.Instance.CloseWindow<FlyTipWindow>();
        // The hand is hidden after the close call, on this window's own object.
        Util.SetActiveExten(handRT.gameObject, false);
    }

    private void OnBtnSureClick()
    {
        Singleton<AdManager>.Instance.ShowInterstitial();
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<FlyTipWindow>();
    }
}
