/*
 * Reward popup for offline earnings or a level-up. SetData stores which case it is and shows the
 * amount. Both buttons end in Collect, which broadcasts the matching collect message with a
 * multiplier and then closes the window. Closing collects with 1, after an interstitial for
 * level-ups. The collect button first asks AdManager for a rewarded ad, and only the Reward
 * callback collects, with 3. Update polls ad readiness every frame to enable or lock the collect
 * button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectWindow : BaseWindowWrapper<CollectWindow>
{
    private Text txtTitle;
    private Text txtGold;
    private Button btnCollect;
    private Button btnClose;
    /// <summary>
    /// Set only by SetData, and every button handler branches on whatever value it holds.
    /// </summary>
    private CollectType collectType;
    private Animator scaleAnimator;
    private Sprite spCollect;
    private Sprite spCollectLock;


    protected override void InitCtrl()
    {
        txtTitle = Util.GetChildControl<Text>(gameObject, "Root/BG/txtTitle");
        txtGold = Util.GetChildControl<Text>(gameObject, "Root/img/gold/txtGold");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnCollect = Util.GetChildControl<Button>(gameObject, "Root/btnCollect");
        scaleAnimator = Util.GetChildControl<Animator>(gameObject, "Root/btnCollect");
        spCollect = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnCollect");
        spCollectLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnCollectLock");
    }

    protected override void OnOpen()
    {
        scaleAnimator.enabled = false;
        btnCollect.image.sprite = spCollectLock;
    }


    private void Update()
    {
        if (Singleton<AdManager>.Instance.IsRewardReady(true))
        {
            SetActive(true);
            return;
        }
        SetActive(false);
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnCollect.onClick.AddListener(OnBtnCollectClick);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnCollect.onClick.RemoveListener(OnBtnCollectClick);
    }

    public void SetData(CollectType _collectType, BigNumber _num)
    {
        collectType = _collectType;
        txtGold.text = "+" + _num.ToString();

        string _key = "";
        switch (collectType)
        {
            case CollectType.Offline:
                _key = "Welcome Back";
                break;
            case CollectType.LevelUp:
                _key = "Level Up";
                break;
        }
        
        // Only Offline and LevelUp choose a title key; the looked-up text becomes the title.
        txtTitle.text = RefLanguage.GetValue(_key);
    }

    private void SetActive(bool isReady)
    {
        scaleAnimator.enabled = isReady;
        btnCollect.enabled = isReady;
        btnCollect.image.sprite = isReady ? spCollect : spCollectLock;
        scaleAnimator.SetBool("HasAD", isReady);
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    private void Collect(int mul)
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Collect);

        // Level-up sends GradeUpClick after its collect message, while offline sends only its own.
        // The window closes for every type, including any that neither case handles.
        switch (collectType)
        {
            case CollectType.Offline:
                Send.SendMsg(SendType.CollectOffline, mul);
                break;
            case CollectType.LevelUp:
                Send.SendMsg(SendType.CollectLevelUp, mul);
                Send.SendMsg(SendType.GradeUpClick);
                break;
        }
        Singleton<WindowMgr>.Instance.CloseWindow<CollectWindow>();
    }

    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        switch (collectType)
        {
            case CollectType.Offline:
                break;
            case CollectType.LevelUp:
                // Only the level-up case shows an interstitial before collecting.
                Singleton<AdManager>.Instance.ShowInterstitial();
                break;
        }
        // Closing still collects, at the base multiplier of 1.
        Collect(1);
    }

    private void OnBtnCollectClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);

        // The ad placement follows the window type: LevelUp maps to the level reward, and every
        // other type maps to the offline reward.
        BonusType _type = (collectType == CollectType.LevelUp) ? BonusType.Collect_Level_Reward : BonusType.Collect_Offline_Reward;
        // Nothing here collects directly. If the ad never calls Reward, the window stays open.
        Singleton<AdManager>.Instance.ShowReward(_type, Reward, null);
    }

    private void Reward()
    {
        // Watching the ad gives three times the reward of closing.
        Collect(3);
    }
}
