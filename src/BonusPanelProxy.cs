/*
 * Drives a pop-up bonus button that offers a double Speed, Gold or Exp reward. Init must run first
 * to cache the child controls and load the icons. OnOpen then registers the messages that show the
 * item with a given BonusInfo, hide it, update its fill bar and toggle the tutorial hand, and
 * OnClose removes the same listeners. Showing tweens the item's scale up, enables the button only
 * when that tween ends, and moves the boost panel down with MoveBoostRoot; hiding reverses this. A
 * click grants the reward directly while the free key is unused, otherwise through a rewarded ad,
 * and in both cases then marks the free key as used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BonusPanelProxy : MonoBehaviour {

    // Image
    private Image imgBottom;
    private Image imgLight;
    private Image imgFillBottom;
    private Image imgFill;
    private Image imgIcon;
    private Image imgAD;

    // Text
    private Text txtDes;

    // Button
    private Button btnBonus;

    // RectTransform
    private RectTransform bonusRT;

    // GameObject
    private BonusInfo bonusInfo;
    private GameObject teachGO;
    private TeachInfo teachInfo;

    // float
    private const float ANIM_TIME = 0.3f;

    /// <summary>
    /// Final scale of the item when shown; hiding tweens it back to 0.
    /// </summary>
    private const float SHOW_SCALE = 1.4f;

    // List
    private List<Tweener> TWList = new List<Tweener>();

    #region Define List

    /// <summary>
    /// Indexed 0 = Speed, 1 = Gold, 2 = Exp, the order SetData uses, so each of these four lists
    /// needs at least three entries set in the Inspector.
    /// </summary>
    [SerializeField]
    private List<Color> bottomColor = new List<Color>();

    [SerializeField]
    private List<Color> lightColor = new List<Color>();

    [SerializeField]
    private List<Color> imgFillBottomColor = new List<Color>();

    [SerializeField]
    private List<Color> imgFillColor = new List<Color>();
    #endregion

    /// <summary>
    /// Localization keys in the same index order; SetData shows the localized text followed by x2.
    /// </summary>
    private List<string> strDesList = new List<string> {
        "Speed",
        "Gold",
        "Exp"
    };

    /// <summary>
    /// Init fills this in Speed, Gold, Exp order to match that index.
    /// </summary>
    private List<Sprite> spIconList = new List<Sprite>();

    #region BaseMethod

    /// <summary>
    /// Must run before OnOpen and before any message arrives. It leaves the item at scale zero with
    /// the button disabled and the hand hidden, so nothing is visible until a show message arrives.
    /// </summary>
    public void Init() {
        imgBottom = Util.GetChildControl<Image>(gameObject, "itemView/imgBottom");
        imgLight = Util.GetChildControl<Image>(gameObject, "itemView/imgLight");
        imgFillBottom = Util.GetChildControl<Image>(gameObject, "itemView/imgFillBottom");
        imgFill = Util.GetChildControl<Image>(gameObject, "itemView/imgFill");

        imgIcon = Util.GetChildControl<Image>(gameObject, "itemView/imgIcon");
        imgAD = Util.GetChildControl<Image>(gameObject, "itemView/imgDes/Image");
        txtDes = Util.GetChildControl<Text>(gameObject, "itemView/imgDes/txtDes");

        btnBonus = Util.GetChildControl<Button>(gameObject, "itemView");

        bonusRT = Util.GetChildControl<RectTransform>(gameObject, "itemView");

        teachGO = Util.GetChildControl<RectTransform>(gameObject, "itemView/TeachHand").gameObject;
        teachInfo = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachType.Bonus);

        Load_SP("BonusSpeed");
        Load_SP("BonusGold");
        Load_SP("BonusEXP");

        btnBonus.enabled = false;
        bonusRT.localScale = Vector3.zero;

        teachGO.SetActive(false);
    }

    public void OnOpen() {
        btnBonus.onClick.AddListener(OnBtnBonusClick);

        Send.RegisterMsg(SendType.CheckADReady, OnCheckADReady);
        Send.RegisterMsg(SendType.ShowBonusView, OnShowBonusView);
        Send.RegisterMsg(SendType.HideBonusView, OnHideBonusView);
        Send.RegisterMsg(SendType.FreeStateChange, OnFreeStateChange);
        Send.RegisterMsg(SendType.RefreshBonusProgress, OnRefreshBonusProgress);
    }

    public void OnClose() {
        btnBonus.onClick.RemoveListener(OnBtnBonusClick);

        Send.UnregisterMsg(SendType.CheckADReady, OnCheckADReady);
        Send.UnregisterMsg(SendType.ShowBonusView, OnShowBonusView);
        Send.UnregisterMsg(SendType.HideBonusView, OnHideBonusView);
        Send.UnregisterMsg(SendType.FreeStateChange, OnFreeStateChange);
        Send.UnregisterMsg(SendType.RefreshBonusProgress, OnRefreshBonusProgress);
    }

    #endregion

    #region Callback

    private void OnCheckADReady(object[] _objs) {
        // The item hides only when AlreadyFree reports the free key as used; otherwise this
        // message is ignored.
        if (!Singleton<BonusMgr>.Instance.AlreadyFree("Free_Bonus_Key"))
            return;

        HideBonus();
    }

    private void OnFreeStateChange(object[] _objs) {
        string strKey = (string)_objs[0];

        if (strKey == "Free_Bonus_Key") {
            // The hand shows only while the free bonus is still available.
            teachGO.SetActive(IsFree());
        }
    }

    private void OnShowBonusView(object[] _objs) {
        // Kept for the click handler; the sender must put a BonusInfo first in the arguments.
        bonusInfo = (BonusInfo)_objs[0];
        SetData(bonusInfo.BonusType);
    }

    private void OnHideBonusView(object[] _objs) {
        HideBonus();
    }

    private void OnRefreshBonusProgress(object[] _objs) {
        // Unboxing needs the sender to pass a boxed float; Image.fillAmount uses the range 0 to 1.
        float fillNum = (float)_objs[0];
        imgFill.fillAmount = fillNum;
    }

    #endregion
    
    #region UI Event

    private void OnBtnBonusClick() {

        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);

        // The item hides before the null check, so a click with no BonusInfo still closes it.
        HideBonus();

        if (bonusInfo == null) {
            Debug.LogError("bonus info is null");
            return;
        }

        if (IsFree()) {
            bonusInfo.Reward();
            teachInfo.CompleteTeach();
        }
        else {
            // The reward runs only inside the ad callback, while the free key below is set either
            // way.
            Singleton<AdManager>.Instance.ShowReward(bonusInfo.BonusType, () => {
                bonusInfo.Reward();
            });
        }

        Singleton<BonusMgr>.Instance.SetHasFree("Free_Bonus_Key", true);
    }

    #endregion

    private bool IsFree() {
        return !Singleton<BonusMgr>.Instance.AlreadyFree("Free_Bonus_Key");
    }

    #region Method

    private void SetData(BonusType bonusType) {

        // Any other bonus type keeps index 0 and so uses the Speed colors, text and icon.
        int typeIndex = 0;
        if (bonusType == BonusType.Speed)
            typeIndex = 0;
        else if (bonusType == BonusType.Gold)
            typeIndex = 1;
        else if (bonusType == BonusType.Exp)
            typeIndex = 2;

        imgBottom.color = bottomColor[typeIndex];
        imgLight.color = lightColor[typeIndex];
        imgFillBottom.color = imgFillBottomColor[typeIndex];
        imgFill.color = imgFillColor[typeIndex];

        txtDes.text = string.Format("{0} x2", RefLanguage.GetValue(strDesList[typeIndex]));

        // When an ad is needed, the AD icon shows and the text shifts right by 14 to make room for
        // it. A free bonus puts the text at x 0.
        float x = IsFree() ? 0 : 14f;
        imgAD.gameObject.SetActive(!IsFree());
        txtDes.rectTransform.anchoredPosition = new Vector2(x, txtDes.rectTransform.anchoredPosition.y);

        imgIcon.sprite = spIconList[typeIndex];
        imgFill.fillAmount = 1f;
        
        ShowBonus();
    }

    private void ShowBonus() {
        // Kills running tweens first, so a hide still in progress can't shrink the item after this
        // show starts.
        StopTW();

        if (IsFree())
            imgFill.fillAmount = 1f;

        bonusRT.localScale = Vector3.zero;
        // Clicks are ignored until the scale-up finishes, because the button is enabled only in
        // OnComplete.
        var w = bonusRT.DOScale(SHOW_SCALE, ANIM_TIME).OnComplete(()=> {
            btnBonus.enabled = true;
            teachGO.SetActive(IsFree());
        });
        TWList.Add(w);

        // true makes BoostPanelProxy move its root down to its lower Y.
        Send.SendMsg(SendType.MoveBoostRoot, true);
    }

    private void HideBonus() {
        StopTW();
        btnBonus.enabled = false;
        var w = bonusRT.DOScale(0f, ANIM_TIME);
        TWList.Add(w);

        Send.SendMsg(SendType.MoveBoostRoot, false);
        Send.SendMsg(SendType.HideBtnBonus);
    }

    /// <summary>
    /// Stops both show and hide tweens, so only the newest animation drives the scale.
    /// </summary>
    private void StopTW() {
        foreach (var item in TWList) {
            item.Kill();
        }
    }

    private void Load_SP(string str) {
        Sprite sp = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", str);
        spIconList.Add(sp);
    }

    #endregion

}
