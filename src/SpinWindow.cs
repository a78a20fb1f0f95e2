/*
 * Runs the spin-wheel window. It builds one SpinView per SpinMgr entry, keeps the ad and diamond
 * buttons in step with free counts and currency, and turns the wheel onto the won slot. A spin
 * starts from a button click or a RewardSpin message. SpinMgr picks the SpinInfo, CheckSpinTarget
 * finds its view index, and RotateSpin tweens spinTR there and then opens SpinTipWindow with the
 * result. isRotate is the shared lock: while it is set, every button shows a wait tip instead of
 * acting. lastIndex and spinTR's angle carry the wheel position between spins and are reset on
 * each open.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpinWindow : BaseWindowWrapper<SpinWindow> {
    GameObject itemPrefab;
    Transform parentTR;
    Transform spinTR;

    RectTransform teachHand;

    Button btnClose;

    Button btnAd;
    Button btnDiamond;
    Image imgDiamond;
    Text txtFreeCount;
    Text txtAD;
    Text txtDiamond;

    List<SpinView> itemViewList = new List<SpinView>();

    bool isRotate;
    /// <summary>
    /// Three full turns added to every spin, so the wheel visibly spins before stopping.
    /// </summary>
    const float SPIN_ROTATE_ANGLE = 360f * 3f;
    /// <summary>
    /// Slot the wheel last stopped on; RotateSpin measures each new rotation from it.
    /// </summary>
    int lastIndex;
    /// <summary>
    /// Seconds since the last periodic refresh. Update refreshes the buttons once a second so the
    /// countdown text and ad availability change while the window is open.
    /// </summary>
    float curTime;

    protected override void InitCtrl() {
        spinTR = Util.GetChildControl<Transform>(gameObject, "Root/imgSpin");
        parentTR = Util.GetChildControl<Transform>(gameObject, "Root/imgSpin/reward");
        itemPrefab = Util.GetChildControl<Transform>(gameObject, "Root/imgSpin/reward/item").gameObject;
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnAd = Util.GetChildControl<Button>(gameObject, "Root/btnPay/btnAD");
        btnDiamond = Util.GetChildControl<Button>(gameObject, "Root/btnPay/btnDiamond");
        txtAD = Util.GetChildControl<Text>(gameObject, "Root/btnPay/btnAD/txtAD");
        txtFreeCount = Util.GetChildControl<Text>(gameObject, "Root/btnPay/btnAD/txtFreeCount");
        txtDiamond = Util.GetChildControl<Text>(gameObject, "Root/btnPay/btnDiamond/txtDiamond");
        imgDiamond = Util.GetChildControl<Image>(gameObject, "Root/btnPay/btnDiamond/imgDiamond");
        teachHand = Util.GetChildControl<RectTransform>(gameObject, "Root/btnPay/btnDiamond/hand");

        // The template stays hidden; RefreshList clones it and activates only the clones.
        itemPrefab.SetActive(false);
    }

    protected override void OnOpen() {
        // The ad-display analytics event is logged only when the ad path is usable at open time.
        if (CanShowAD())
        {
            string bonusDes = Singleton<BonusMgr>.Instance.GetBonusDes("bonus_displayed_", BonusType.Spin);
            Singleton<GameAnalytics>.Instance.Log_AD_Event(bonusDes, Singleton<GradeMgr>.Instance.CurGrade);
        }
        // Refresh zeroes the wheel angle and lastIndex before RefreshList reassigns data, so slot
        // 0 and angle 0 line up again.
        Refresh();
        RefreshList();
    }

    protected override void OnClose() {
        base.OnClose();
    }

    void Update() {
        curTime += Time.deltaTime;
        if (curTime >= 1f)
        {
            curTime = 0;
            RefreshAdBtn();
        }
    }

    protected override void InitMsg() {
        btnAd.onClick.AddListener(OnBtnAdClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnDiamond.onClick.AddListener(OnBtnDiamondClick);
        Send.RegisterMsg(SendType.RewardSpin, OnRewardSpin);
        Send.RegisterMsg(SendType.SuperChange, OnSuperChange);
        Send.RegisterMsg(SendType.DailyFreeCountChange, OnDailyFreeCountChange); 
    }

    protected override void ClearMsg() {
        btnAd.onClick.RemoveListener(OnBtnAdClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnDiamond.onClick.RemoveListener(OnBtnDiamondClick);
        Send.UnregisterMsg(SendType.RewardSpin, OnRewardSpin);
        Send.UnregisterMsg(SendType.SuperChange, OnSuperChange);
        Send.UnregisterMsg(SendType.DailyFreeCountChange, OnDailyFreeCountChange);
    }

    void OnSuperChange(object[] _objs) {
        RefreshAdBtn();
    }

    void OnRewardSpin(object[] _objs) {
        CheckSpinTarget((SpinInfo)_objs[0]);
    }

    void OnDailyFreeCountChange(object[] _objs) {
        RefreshAdBtn();
    }

    void Refresh() {
        lastIndex = 0;
        isRotate = false;
        spinTR.localEulerAngles = Vector3.zero;
        RefreshAdBtn();
    }

    void RefreshList() {
        int count = Singleton<SpinMgr>.Instance.spinInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            SpinInfo spinInfo = Singleton<SpinMgr>.Instance.spinInfoList[i];
            SpinView itemView = null;
            // Views are reused by position, and new ones are cloned only when the list grows, so
            // each view's angle index equals i.
            if (itemViewList.Count > i)
            {
                itemView = itemViewList[i];
            }
            else
            {
                var itemGO = Instantiate(itemPrefab, parentTR, false);
                itemView = new SpinView(itemGO, i);
                itemGO.SetActive(true);
                itemViewList.Add(itemView);
            }
            itemView.SetData(spinInfo);
        }

        for (int i = count; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }

        // Reapplies every view's angle from its list position.
        RefreshItem();
    }

    void RefreshAdBtn()
    {
        // On the first spin the ad button and diamond icon are hidden, and the diamond button
        // shows Free with a tutorial hand; the cost and ad checks are skipped.
        if (Singleton<SpinMgr>.Instance.FirstSpin)
        {
            Util.SetActiveExten(btnAd.gameObject, false);
            Util.SetActiveExten(imgDiamond.gameObject, false);
            Util.SetActiveExten(teachHand.gameObject, true);
            txtDiamond.text = RefLanguage.GetValue("Free");
        }
        else
        {
            Util.SetActiveExten(btnAd.gameObject, true);
            Util.SetActiveExten(teachHand.gameObject, false);
            Util.SetActiveExten(imgDiamond.gameObject, true);
            txtFreeCount.text = Singleton<SpinMgr>.Instance.ProgressDailyFree();
            txtDiamond.text = SpinMgr.DIAMOND_COST.ToString();

            bool canDiamond = Singleton<SpinMgr>.Instance.IsDiamondEnough();
            bool canAd = CanShowAD();
            string diamondSpriteName = canDiamond ? "btnSure" : "btnCollectLock";
            string adSpriteName = canAd ? "btnCollect" : "btnCollectLock";

            ToolMgr.SetSprite(btnAd.image, adSpriteName, "UI");
            ToolMgr.SetSprite(btnDiamond.image, diamondSpriteName, "UI");

            // Disabling the Button component blocks clicks but keeps the object and its locked
            // sprite visible.
            btnAd.enabled = canAd;
            btnDiamond.enabled = canDiamond;

            RefreshFreeDes();
        }
    }

    bool CanShowAD()
    {
        // A remaining daily free count and a ready rewarded ad are both needed.
        return Singleton<SpinMgr>.Instance.IsDailyFree() && Singleton<AdManager>.Instance.IsRewardReady(true);
    }

    void RefreshItem() {
        for (int i = 0; i < itemViewList.Count; i++)
        {
            itemViewList[i].Refresh(i);
        }
    }

    void OnBtnAdClick() {
        if (isRotate)
        {
            Tip();
            return;
        }

        // SpinMgr decides whether the free spin is granted; a null result makes CheckSpinTarget
        // return without spinning.
        SpinInfo spinInfo = Singleton<SpinMgr>.Instance.TryFreeUnlock();
        CheckSpinTarget(spinInfo);
    }

    void OnBtnDiamondClick() {
        if (isRotate)
        {
            Tip();
            return;
        }
        SpinInfo spinInfo = Singleton<SpinMgr>.Instance.TryDiamondUnLock();
        CheckSpinTarget(spinInfo);
    }

    void OnBtnCloseClick() {
        if (isRotate)
        {
            Tip();
            return;
        }

        Singleton<WindowMgr>.Instance.CloseWindow<SpinWindow>();
    }

    void Tip() {
        string str = RefLanguage.GetValue("Please Wait For The Spin Results");
        Singleton<WindowMgr>.Instance.OpenWindow<TipWindow>();
        TipWindow.Instance.SetData(str);
    }

    void CheckSpinTarget(SpinInfo spinInfo) {
        if (spinInfo == null)
        {
            return;
        }

        // Buttons refresh first, so the spent free count or currency shows at once.
        RefreshAdBtn();
        isRotate = true;
        for (int i = 0; i < itemViewList.Count; i++)
        {
            // Views are matched by reference to the SpinInfo that SpinMgr returned.
            if (itemViewList[i].spinInfo == spinInfo)
            {
                RotateSpin(i, spinInfo);
                return;
            }
        }
    }

    void RotateSpin(int index, SpinInfo spinInfo) {
        float duration = 3f;
        int count = itemViewList.Count;
        // Example: with 8 slots, lastIndex 3 and index 5, targetAngle is (5 + 8 - 3) = 10 slices.
        // When count times the slice angle is 360, that is one lap plus the 2 slices from slot 3
        // to slot 5.
        float targetAngle = (index + (count - lastIndex)) * SpinMgr.SINGLE_AREA_ANGLE;
        lastIndex = index;

        // Adding the current z continues from where the wheel rests. FastBeyond360 lets the tween
        // run past 360 degrees instead of taking the shortest path.
        float endAngle = targetAngle + SPIN_ROTATE_ANGLE + spinTR.localEulerAngles.z;
        // The callback opens the result window and only then releases isRotate.
        spinTR.DORotate(new Vector3(0, 0, endAngle), duration, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad).OnComplete(() => {
            Singleton<WindowMgr>.Instance.OpenWindow<SpinTipWindow>();
            SpinTipWindow.Instance.SetData(spinInfo);
            isRotate = false;
        });
    }
    void RefreshFreeDes()
    {
        // Shows Free while daily free spins remain, otherwise Next Free and the countdown from
        // SpinMgr.
        txtAD.text = Singleton<SpinMgr>.Instance.IsDailyFree() ? RefLanguage.GetValue("Free") : RefLanguage.GetValue("Next Free") + "\n" +
        Singleton<SpinMgr>.Instance.GetNextFreeDes();
    }
}
