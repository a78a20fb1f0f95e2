/*
 * Controls the boost button. It slides in from the left once the Boost teach level is reached and
 * out otherwise, shows the remaining boost time, and opens BonusWindow on click. Its whole root
 * moves between an upper and a lower Y on MoveBoostRoot, which BonusPanelProxy sends with true on
 * show and false on hide. Init must run first to cache the controls and park the button
 * off-screen. OnOpen then syncs the state and registers the messages that OnClose removes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BoostPanelProxy : MonoBehaviour {

    bool isShowBoost = false;

    /// <summary>
    /// Button X on screen versus parked off-screen to the left.
    /// </summary>
    float showX = -284.9f;
    float hideX = -431f;

    /// <summary>
    /// Root Y for MoveBoostRoot false and true respectively.
    /// </summary>
    float boostUpPos = -679f;
    float boostDownPos = -900f;

    Button btnBoost;

    RectTransform txtTipRT;

    RectTransform txtDesRT;
    RectTransform boostRT;
    RectTransform rootRT;
    Text txtTime;

    /// <summary>
    /// Only one root move runs at a time; MoveRootPos kills this tween before starting another.
    /// </summary>
    Tweener rootTW;

    TeachInfo teachBoost;

    List<Tweener> moveTW = new List<Tweener>();

    public void Init() {

        rootRT = gameObject.GetComponent<RectTransform>();

        btnBoost = Util.GetChildControl<Button>(gameObject, "btnBoost");

        txtTime = Util.GetChildControl<Text>(gameObject, "btnBoost/timeTip/txtTime");

        boostRT = Util.GetChildControl<RectTransform>(gameObject, "btnBoost");
        txtDesRT = Util.GetChildControl<RectTransform>(gameObject, "btnBoost/txtDes");
        txtTipRT = Util.GetChildControl<RectTransform>(gameObject, "btnBoost/timeTip");

        boostRT.anchoredPosition = new Vector2(hideX, boostRT.anchoredPosition.y);

        teachBoost = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachType.Boost);

        Util.SetRectPosY(rootRT, boostUpPos);
        isShowBoost = false;
        btnBoost.enabled = false;
    }

    #region MsgReg

    public void OnOpen() {

        // Syncs the slide state and the time label from current data before listening for changes.
        RefreshBoost();
        Refresh(Singleton<BonusMgr>.Instance.GetBonusInfo(BonusType.Boost));

        btnBoost.onClick.AddListener(OnBtnBoostClick);

        Send.RegisterMsg(SendType.ShowBoost, OnShowBoost);
        Send.RegisterMsg(SendType.MoveBoostRoot, OnMoveBoostRoot);
        Send.RegisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);

        Send.RegisterMsg(SendType.RefreshTeach, OnRefreshTeach);
        Send.RegisterMsg(SendType.TeachComplete, OnTeachComplete);
    }

    public void OnClose() {

        btnBoost.onClick.RemoveListener(OnBtnBoostClick);

        Send.UnregisterMsg(SendType.ShowBoost, OnShowBoost);
        Send.UnregisterMsg(SendType.MoveBoostRoot, OnMoveBoostRoot);
        Send.UnregisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);

        Send.UnregisterMsg(SendType.RefreshTeach, OnRefreshTeach);
        Send.UnregisterMsg(SendType.TeachComplete, OnTeachComplete);
    }

    #endregion

    private void OnTeachComplete(object[] _objs) {
        RefreshBoost();
    }

    private void OnRefreshTeach(object[] _objs) {
        RefreshBoost();
    }

    private void RefreshBoost() {
        // Below the teach level the button slides out. At or above it, the button slides in only
        // if not already shown, so repeated teach messages don't restart the slide.
        if (!teachBoost.IsEnoughLevel()) {
            HideBoost();
            return;
        }

        if (!isShowBoost) {
            ShowBoost();
        }
    }

    private void OnMoveBoostRoot(object[] _objs) {
        MoveRootPos((bool)_objs[0]);
    }

    private void OnHideBoost(object[] _objs) {
        HideBoost();
    }

    private void OnShowBoost(object[] _objs) {
        // btnBoost.enabled becomes true only when the slide-in finishes, so this message arriving
        // during the slide restarts it from the hidden X.
        if (btnBoost.enabled) {
            return;
        }

        ShowBoost();
    }

    private void OnBonusTimeChange(object[] _objs) {
        BonusInfo bonusInfo = (BonusInfo)_objs[0];
        // Ignores every bonus type other than Boost.
        if (bonusInfo.BonusType != BonusType.Boost) {
            return;
        }

        Refresh(bonusInfo);
    }

    private void Refresh(BonusInfo bonusInfo) {
        // With time left, the countdown tip shows and the description moves up to y 13.4. With no
        // time left, the tip hides and the description drops to 4.6.
        if (bonusInfo.BonusTime > 0f) {
            Util.SetActiveExten(txtTipRT.gameObject, true);
            txtTime.text = ToolMgr.FormatTime(bonusInfo.BonusTime);

            txtDesRT.anchoredPosition = new Vector2(txtDesRT.anchoredPosition.x, 13.4f);
        }
        else {
            Util.SetActiveExten(txtTipRT.gameObject, false);
            txtDesRT.anchoredPosition = new Vector2(txtDesRT.anchoredPosition.x, 4.6f);
        }
    }

    private void MoveRootPos(bool isDown) {
        if (rootTW != null) {
            rootTW.Kill();
        }

        float time = 0.25f;
        float posY = isDown ? boostDownPos : boostUpPos;

        rootTW = rootRT.DOAnchorPosY(posY, time);
    }

    private void ShowBoost() {
        float time = 0.35f;
        // Starts from the hidden X every time, so a show always slides in from off-screen.
        boostRT.anchoredPosition = new Vector2(hideX, boostRT.anchoredPosition.y);
        boostRT.gameObject.SetActive(true);
        StopTW();

        // Marked shown at the start of the slide, while the button stays disabled until the slide
        // ends.
        isShowBoost = true;
        var w = boostRT.DOAnchorPosX(showX, time).SetEase(Ease.InOutQuart).OnComplete(()=> {
            btnBoost.enabled = true;
        });
        moveTW.Add(w);
    }

    private void HideBoost() {
        if (!isShowBoost) {
            return;
        }

        float time = 0.35f;
        btnBoost.enabled = false;
        isShowBoost = false;
        StopTW();

        var w = boostRT.DOAnchorPosX(hideX, time).SetEase(Ease.InOutQuart);
        moveTW.Add(w);
    }

    private void StopTW() {
        foreach (var item in moveTW) {
            item.Kill();
        }
        // Cleared after killing, so the list only ever holds the current tween.
        moveTW.Clear();
    }

    private void OnBtnBoostClick() {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.OpenWindow<BonusWindow>();
    }
}
