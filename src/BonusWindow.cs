/*
 * Shows the boost bonus panel. OnPreOpen reads the Boost entry from BonusMgr, and from then on
 * BonusTimeChange messages keep the fill bar and time text current, while BoostCountChange
 * recolours the progress points. Update polls AdManager every frame and switches the AD button
 * between its active and locked looks, so the button only responds while a rewarded ad is ready.
 * Pressing it only broadcasts ShowBoostAD; the window grants nothing itself. InitMsg and ClearMsg
 * attach and detach the same listeners and message handlers as a pair.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BonusWindow : BaseWindowWrapper<BonusWindow>
{
    /// <summary>
    /// Filled in InitCtrl with every Image on Root/Point and its children, in hierarchy order, and
    /// RefreshColor treats index i as boost step i.
    /// </summary>
    private List<Image> imgPointList = new List<Image>();

    /// <summary>
    /// Only ever hidden, by HideLight on open; nothing in this class turns these objects back on.
    /// </summary>
    public List<GameObject> lightList = new List<GameObject>();

    private Text txtTip;
    private Text txtGet;
    private Text txtDes;
    private Text txtTime;
    private Button btnClose;
    private Button btnAD;
    private Image imgFill;
    private Animator scaleAnimator;
    private Sprite spCollect;
    private Sprite spCollectLock;

    /// <summary>
    /// Hex strings passed to ToolMgr.HexToColor, the first for points already reached and the
    /// second for points not yet reached.
    /// </summary>
    private string pointGetColor = "FA9337FF";
    private string pointUnGetColor = "A6A6A6FF";

    /// <summary>
    /// Cached in OnPreOpen; it stays null if BonusMgr has no Boost entry, and OnBonusTimeChange
    /// then ignores every update.
    /// </summary>
    private BonusInfo boostInfo;

    protected override void InitCtrl()
    {
        imgFill = Util.GetChildControl<Image>(gameObject, "Root/Des/fill/imgFill");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/img/gold/txtGold");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnAD = Util.GetChildControl<Button>(gameObject, "Root/btnAD");
        // The animator sits on the same object as btnAD, so SetActive switches both together.
        scaleAnimator = Util.GetChildControl<Animator>(gameObject, "Root/btnAD");
        spCollect = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnCollect");
        spCollectLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnCollectLock");

        RectTransform trans = Util.GetChildControl<RectTransform>(gameObject, "Root/Point");
        txtTime = Util.GetChildControl<Text>(gameObject, "Root/Des/fill/txtTime");
        txtTip = Util.GetChildControl<Text>(gameObject, "Root/Des/txtTip/txtTip");
        txtGet = Util.GetChildControl<Text>(gameObject, "Root/Des/imgGet/txtGet");
        imgPointList = trans.GetComponentsInChildren<Image>().ToList();
        // Tip and get texts are both set to the same fixed value, once at init.
        txtGet.text = txtTip.text = 100.ToString();
        txtDes.text = RefLanguage.GetValue("Income x2 for 2 min");
    }

    protected override void OnPreOpen()
    {
        boostInfo = Singleton<BonusMgr>.Instance.GetBonusInfo(BonusType.Boost);
        // The displayed event is logged before the null check below, so it is sent even when there
        // is no boost entry.
        if (Singleton<AdManager>.Instance.IsRewardReady(true))
        {
            string _des = Singleton<BonusMgr>.Instance.GetBonusDes("bonus_displayed_", BonusType.Boost);
            Singleton<GameAnalytics>.Instance.Log_AD_Event(_des, Singleton<GradeMgr>.Instance.CurGrade);
        }
        // Without a boost entry the fill and time keep whatever they showed before.
        if (boostInfo == null)
        {
            Debug.LogError("Boost is null!");
            return;
        }            
        imgFill.fillAmount = boostInfo.GetProgress();
        txtTime.text = ToolMgr.FormatTime(boostInfo.BonusTime);
    }

    protected override void OnOpen()
    {
        // Opens locked; the next Update overwrites this with the real ad state, so an available ad
        // shows as locked for at most one frame.
        scaleAnimator.enabled = false;
        btnAD.image.sprite = spCollectLock;
        HideLight();
    }


    private void Update()
    {
        // Runs every frame while the window is active and rewrites sprite, enabled flag and
        // animator bool each time.
        SetActive(Singleton<AdManager>.Instance.IsRewardReady(true));

    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnAD.onClick.AddListener(OnBtnAdClick);
        Send.RegisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
        Send.RegisterMsg(SendType.BoostCountChange, OnBoostCountChange);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnAD.onClick.RemoveListener(OnBtnAdClick);
        Send.UnregisterMsg(SendType.BonusTimeChange, OnBonusTimeChange);
        Send.UnregisterMsg(SendType.BoostCountChange, OnBoostCountChange);
    }

    private void OnBoostCountChange(object[] _objs)
    {
        RefreshColor();
    }

    private void OnBonusTimeChange(object[] _objs)
    {
        if (boostInfo == null) return;
        // Reference comparison: the message carries the changed BonusInfo in slot 0, and updates
        // for any other bonus are skipped.
        if (boostInfo == (BonusInfo)_objs[0])
        {
            txtTime.text = ToolMgr.FormatTime(boostInfo.BonusTime);
            imgFill.fillAmount = boostInfo.GetProgress();
        }

    }

    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<BonusWindow>();
    }

    private void OnBtnAdClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Send.SendMsg(SendType.ShowBoostAD);
    }

    private void SetActive(bool isReady)
    {
        // btnAD.enabled blocks clicks while no ad is ready, and the HasAD bool drives the
        // animator's state.
        scaleAnimator.enabled = isReady;
        btnAD.enabled = isReady;
        btnAD.image.sprite = isReady ? spCollect : spCollectLock;
        scaleAnimator.SetBool("HasAD", isReady);
    }

    private void HideLight()
    {
        foreach (GameObject _obj in lightList)
        {
            _obj.SetActive(false);
        }
    }

    private void RefreshColor()
    {
        // BoostCount counts from 1 here. With BoostCount 3, _getIndex is 2 and points 0, 1 and 2
        // take the reached colour. With 0, _getIndex is -1 and no point does.
        int _getIndex = Singleton<BonusMgr>.Instance.BoostCount - 1;
        for (int i = 0; i < imgPointList.Count; i++)
        {
            if(i <= _getIndex)
                imgPointList[i].color = ToolMgr.HexToColor(pointGetColor);
            else
                imgPointList[i].color = ToolMgr.HexToColor(pointUnGetColor);
        }
    }


}
