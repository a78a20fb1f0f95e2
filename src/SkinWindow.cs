/*
 * Skin collection window that lists every skin as a DollItemView and offers two catches: one paid
 * in diamonds, and a free one gated by a countdown and a rewarded ad. Buttons only send
 * CatchSkinClick messages, and results come back as the messages registered in InitMsg, which
 * update the diamond button, the countdown, the catch button and the rows. A reveal runs
 * OnCreateSkinTip, then CoWaitMove after 0.9 seconds, then MoveTip, whose two chained tweens fly
 * the character image to its row and shrink it. tipDollInfo holds the revealed skin from the
 * message until the last tween ends or the window closes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SkinWindow : BaseWindowWrapper<SkinWindow>
{
    Text txtDes;
    Text txtTime;
    Text txtTip;
    Text txtDiamond;
    Button btnClose;
    Button btnDiamond;
    Button btnCatchDoll;
    RectTransform bgRT;
    RectTransform rootRT;
    RectTransform teachHand;

    Image imgAD;
    Image imgCatchDoll;
    Image imgChar;
    Image imgIcon;

    Animator charAnimator;

    Sprite spUnlock;
    Sprite spLock;

    RectTransform transListParent;
    private GameObject itemPrefab;

    /// <summary>
    /// Holds one view per entry of SkinMgr.itemInfoList, in the same order; views past the list's
    /// length are kept but hidden.
    /// </summary>
    List<DollItemView> itemProxyList = new List<DollItemView>();

    /// <summary>
    /// Holds the skin being revealed; MoveTip and RefreshDollInfo find its row by comparing each
    /// view's skinInfo with ==.
    /// </summary>
    SkinInfo tipDollInfo = null;

    Tweener moveTW;
    /// <summary>
    /// Offset for the description label while the countdown is shown; ReadyCatch puts the label
    /// back at zero.
    /// </summary>
    Vector2 unReadyPos = new Vector2(30, 21.5f);

    const string TEACH_KEY = "OpenCatchWin";

    protected override void InitCtrl()
    {
        bgRT = Util.GetChildControl<RectTransform>(this.gameObject, "Root/Bg");
        rootRT = Util.GetChildControl<RectTransform>(this.gameObject, "Root");
        teachHand = Util.GetChildControl<RectTransform>(this.gameObject, "Root/btnRoot/btnCatchDoll/hand");
        btnClose = Util.GetChildControl<Button>(this.gameObject, "Root/Bg/BtnClose");
        btnDiamond = Util.GetChildControl<Button>(this.gameObject, "Root/btnRoot/btnDiamond");
        btnCatchDoll = Util.GetChildControl<Button>(this.gameObject, "Root/btnRoot/btnCatchDoll");
        txtDes = Util.GetChildControl<Text>(this.gameObject, "Root/btnRoot/btnCatchDoll/txtDes");
        txtTime = Util.GetChildControl<Text>(this.gameObject, "Root/btnRoot/btnCatchDoll/txtTime");
        txtTip = Util.GetChildControl<Text>(this.gameObject, "Root/tip");
        txtDiamond = Util.GetChildControl<Text>(this.gameObject, "Root/btnRoot/btnDiamond/txtDiamond");
        imgAD = Util.GetChildControl<Image>(this.gameObject, "Root/btnRoot/btnCatchDoll/imgAD");
        imgCatchDoll = Util.GetChildControl<Image>(this.gameObject, "Root/btnRoot/btnCatchDoll");
        imgChar = Util.GetChildControl<Image>(this.gameObject, "Root/moveRoot/imgChar");
        imgIcon = Util.GetChildControl<Image>(this.gameObject, "Root/moveRoot/imgChar/imgIcon");
        charAnimator = Util.GetChildControl<Animator>(this.gameObject, "Root/moveRoot/imgChar");
        itemPrefab = Util.GetChildControl<RectTransform>(this.gameObject, "Root/Content/chars").gameObject;
        transListParent = Util.GetChildControl<RectTransform>(this.gameObject, "Root/Content");

        spLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnCollectLock");
        spUnlock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnCollect");
        imgChar.gameObject.SetActive(false);
        txtTime.gameObject.SetActive(false);
        imgAD.gameObject.SetActive(false);
        itemPrefab.SetActive(false);
        // The diamond price label shows the fixed unlock price.
        txtDiamond.text = string.Format("{0}", SkinMgr.DIAMOND_UNLOCK);
        // Rows are built once here from itemInfoList as it is at this point; later opens only
        // refresh them.
        InitList();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        RefreshTeach();
        bgRT.gameObject.SetActive(true);
        ResetTipImg();
        Refresh(Singleton<SkinMgr>.Instance.CatchTime);
        RefreshItemView();
    }

    protected override void OnOpen()
    {
        RefreshDiamond();
        // The pointing hand shows only while IsFirstCatch is false, and either catch button hides
        // it again.
        teachHand.gameObject.SetActive(!Singleton<SkinMgr>.Instance.IsFirstCatch);
        LogCatchAD();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Killing the tween stops a running reveal without firing its completion callbacks, and
        // clearing tipDollInfo drops the pending reveal.
        moveTW.Kill();
        tipDollInfo = null;
    }

    public void Update()
    {
        // Polled every frame, so the catch button unlocks as soon as a rewarded ad becomes ready.
        RefreshAD();
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnDiamond.onClick.AddListener(OnBtnDiamondClick);
        btnCatchDoll.onClick.AddListener(OnBtnCatchDollClick);

        // Each registration here has a matching UnregisterMsg in ClearMsg; adding one without the
        // other leaves a handler registered after the window closes.
        Send.RegisterMsg(SendType.SuperChange, OnSuperChange);
        Send.RegisterMsg(SendType.HideSkinBG, OnHideDollBG);
        Send.RegisterMsg(SendType.CreateSkinTip, OnCreateSkinTip);
        Send.RegisterMsg(SendType.SkinfoChange, OnSkinInfoChange);
        Send.RegisterMsg(SendType.CatchDollReady, OnCatchDollReady);
        Send.RegisterMsg(SendType.CatchDollTimeChange, OnCatchDollTimeChange);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnDiamond.onClick.RemoveListener(OnBtnDiamondClick);
        btnCatchDoll.onClick.RemoveListener(OnBtnCatchDollClick);

        Send.UnregisterMsg(SendType.SuperChange, OnSuperChange);
        Send.UnregisterMsg(SendType.HideSkinBG, OnHideDollBG);
        Send.UnregisterMsg(SendType.CreateSkinTip, OnCreateSkinTip);
        Send.UnregisterMsg(SendType.SkinfoChange, OnSkinInfoChange);
        Send.UnregisterMsg(SendType.CatchDollReady, OnCatchDollReady);
        Send.UnregisterMsg(SendType.CatchDollTimeChange, OnCatchDollTimeChange);
    }

    void OnSuperChange(params object[] _objs)
    {
        RefreshDiamond();
    }

    void OnBtnDiamondClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click, false);
        teachHand.gameObject.SetActive(false);
        Send.SendMsg(SendType.CatchSkinClick, CatchType.Diamond);
    }

    void OnHideDollBG(params object[] _objs)
    {
        bgRT.gameObject.SetActive(false);
    }

    void OnSkinInfoChange(params object[] _objs)
    {
        // The sender must put the changed SkinInfo at index 0, since any other type throws on the
        // cast.
        SkinInfo SkinInfo = (SkinInfo)_objs[0];
        RefreshDollInfo(SkinInfo);
    }

    void OnCatchDollReady(params object[] _objs)
    {
        ReadyCatch();
    }

    void OnCatchDollTimeChange(params object[] _objs)
    {
        // Unboxing requires a boxed float at index 0; an int or a double there throws
        // InvalidCastException.
        float time = (float)_objs[0];
        Refresh(time);
    }

    void LogCatchAD()
    {
        // The ad display is reported only when a countdown is running and a rewarded ad is ready,
        // which is the case in which Refresh shows the ad option.
        if (Singleton<SkinMgr>.Instance.CatchTime > 0 && Singleton<AdManager>.Instance.IsRewardReady(true))
        {
            Send.SendMsg(SendType.LogDisplayDollAD);
            return;
        }
    }

    void Refresh(float time)
    {
        // A positive time is the free-catch cooldown: the button shows the locked sprite and stays
        // disabled unless a rewarded ad is ready, and the countdown, ad badge and tip appear. Zero
        // or below goes straight to the ready state.
        if (time > 0)
        {
            bool adReady = Singleton<AdManager>.Instance.IsRewardReady(true);
            imgCatchDoll.sprite = adReady ? spUnlock : spLock;
            btnCatchDoll.enabled = adReady;
            txtTime.gameObject.SetActive(true);
            imgAD.gameObject.SetActive(true);
            txtTime.text = ToolMgr.Format3LengthTime(time);
            txtDes.rectTransform.anchoredPosition = unReadyPos;
            txtTip.gameObject.SetActive(true);
        }
        else
        {
            ReadyCatch();
        }
    }

    void RefreshDiamond()
    {
        bool isEnough = Singleton<SkinMgr>.Instance.IsEnoughDiamond();
        // With enough diamonds the button gets the confirm sprite and accepts clicks; otherwise it
        // shows the locked sprite and is disabled.
        var str = isEnough ? "btnSure" : "btnCollectLock";
        btnDiamond.enabled = isEnough;
        ToolMgr.SetSprite(btnDiamond.image, str, "UI", false);
    }

    void RefreshAD()
    {
        // Once the free catch is ready, ReadyCatch owns the button, so ad polling stops.
        if (Singleton<SkinMgr>.Instance.IsCatchDollReady())
            return;
        // Only a disabled button is rechecked, so a ready ad enables it once and later frames skip
        // the check.
        if (!btnCatchDoll.enabled)
        {
            bool adReady = Singleton<AdManager>.Instance.IsRewardReady(true);
            imgCatchDoll.sprite = adReady ? spUnlock : spLock;
            btnCatchDoll.enabled = adReady;
        }
    }

    void ReadyCatch()
    {
        // Reverses what Refresh sets for the cooldown: the label goes back to offset zero, the
        // button is enabled, and the countdown, ad badge and tip are hidden.
        txtDes.rectTransform.anchoredPosition = Vector2.zero;
        btnCatchDoll.enabled = true;
        txtTip.gameObject.SetActive(false);
        imgAD.gameObject.SetActive(false);
        txtTime.gameObject.SetActive(false);
        imgCatchDoll.sprite = spUnlock;
    }

    void OnBtnCatchDollClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click, false);
        teachHand.gameObject.SetActive(false);
        Send.SendMsg(SendType.CatchSkinClick, CatchType.Free);
    }

    void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click, false);
        Send.SendMsg(SendType.SkinWindowClose);
        Singleton<WindowMgr>.Instance.CloseWindow<SkinWindow>();
    }

    void InitList()
    {
        int dollCount = Singleton<SkinMgr>.Instance.itemInfoList.Count;
        for (int i = 0; i < dollCount; i++)
        {
            SkinInfo SkinInfo = Singleton<SkinMgr>.Instance.itemInfoList[i];
            DollItemView itemView = null;
            // Existing views are reused by index, and new ones are cloned from the hidden template
            // under the content root.
            if (itemProxyList.Count > i)
            {
                itemView = itemProxyList[i];
            }
            else
            {
                itemView = new DollItemView(GameObject.Instantiate(itemPrefab, transListParent, false));
                itemProxyList.Add(itemView);
            }
            itemView.SetData(SkinInfo);
        }

        for (int i = dollCount; i < itemProxyList.Count; i++)
        {
            itemProxyList[i].ClearData();
        }
    }

    void OnCreateSkinTip(params object[] _objs)
    {
        tipDollInfo = (SkinInfo)_objs[0];
        // A null payload stops here, after tipDollInfo has already been overwritten with null.
        if(tipDollInfo == null)
        {
            return;
        }
        ToolMgr.SetSprite(imgIcon, "char" + tipDollInfo.CurRefSkin.SkinID, "charIcon", false);
        ToolMgr.SetSprite(imgChar, "charIcon_" + tipDollInfo.CurRefSkin.Quality, "UI", false); 
        ResetTipImg();
        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.EggBlast, rootRT, Vector3.zero);
        imgChar.gameObject.SetActive(true);
        // The reveal closes GetSkinWindow and brings back the background, in case HideSkinBG hid
        // it.
        Singleton<WindowMgr>.Instance.CloseWindow<GetSkinWindow>();
        bgRT.gameObject.SetActive(true);
        StartCoroutine(CoWaitMove());
    }

    IEnumerator CoWaitMove()
    {
        var waitTime = 0.9f;
        yield return new WaitForSeconds(waitTime);
        MoveTip();
    }

    void MoveTip()
    {
        DollItemView dollItemView = null;
        // If several rows hold the same skin, the last match is used.
        foreach(var item in itemProxyList.Where(x => x.skinInfo == tipDollInfo))
        {
            dollItemView = item;
        }
        // When no row matches, the image is hidden and an error logged, but tipDollInfo stays set.
        if (dollItemView == null)
        {
            imgChar.gameObject.SetActive(false);
            Debug.LogError("DollItemView is null ：" + tipDollInfo.CurRefSkin.SkinID);
            return;
        }

        float moveTime = 0.65f;
        float scaleTime = 0.25f;
        // Moves the image over 0.65 s to the row's anchoredPosition, then refreshes that row with
        // a NewSkin burst, turns the animator off and shrinks the image to zero over 0.25 s. Only
        // then is the image hidden and tipDollInfo cleared. moveTW is reassigned to the scale
        // tween, so OnClose kills whichever stage is running.
        moveTW = imgChar.rectTransform.DOAnchorPos(dollItemView.rectRT.anchoredPosition, moveTime).OnComplete(() =>
        {
            RefreshDollInfo(tipDollInfo);
            charAnimator.enabled = false;
            moveTW = imgChar.rectTransform.DOScale(0, scaleTime).OnComplete(() =>
            {
            imgChar.gameObject.SetActive(false);
                tipDollInfo = null;
            });
        });
    }

    void ResetTipImg()
    {
        imgChar.gameObject.SetActive(false);
        charAnimator.enabled = true;
        // Sets a fixed start point and full scale for the next reveal; the animator is switched
        // back on after MoveTip turned it off.
        imgChar.rectTransform.anchoredPosition = new Vector2(245f, -21f);
        imgChar.rectTransform.localScale = Vector3.one;
    }

    void RefreshDollInfo(SkinInfo SkinInfo)
    {
        // Each row showing this skin is refreshed and gets a NewSkin particle offset 67.65 units
        // down from its pivot.
        foreach(var item in itemProxyList.Where(x=>x.skinInfo == SkinInfo))
        {
            item.Refresh();
            Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.NewSkin, item.rectRT, new Vector3(0, -67.65f));
        }
    }

    void RefreshItemView()
    {
        foreach(var item in itemProxyList){
            item.Refresh();
        }
    }
    void RefreshTeach()
    {
    }
}
