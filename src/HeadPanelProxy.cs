/*
 * Runs the top HUD: gold, premium currency, level text, experience bar, and the level-up and
 * settings buttons. Init caches the widgets, and OnOpen performs a full Refresh, adds click
 * listeners and subscribes to game messages. OnClose removes the same listeners and subscriptions.
 * Each message updates only the part it affects, while grade and world changes redraw everything.
 * Tapping the gold counter five times opens the cheat window.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeadPanelProxy : MonoBehaviour
{
    Text txtLevel;
    Image imgFill;
    BigNumAnimText txtGold;
    BigNumAnimText txtSuper;
    Button btnGold, btnLevel, btnSetting;
    /// <summary>
    /// Makes the first experience update snap into place. Later updates animate.
    /// </summary>
    bool isSkipFillAnim = true;
    Tweener expTW;
    RectTransform levelRT;
    const int CHEAT_COUNT = 5;

    int m_clickCount;
    public int ClickCount
    {
        get { return m_clickCount; }
        // Reaching CHEAT_COUNT opens CheatWindow and resets the count. For example, the fifth tap
        // opens it, and the count starts again from 0.
        set
        {
            m_clickCount = value;
            if(m_clickCount >= CHEAT_COUNT)
            {
                Singleton<WindowMgr>.Instance.OpenWindow<CheatWindow>();
                m_clickCount = 0;
            }
        }
    }
    public void Init()
    {
        txtLevel = Util.GetChildControl<Text>(gameObject, "levelProgress/txtLevel");
        imgFill = Util.GetChildControl<Image>(gameObject, "levelProgress/imgBG/imgFill");
        txtGold = Util.GetChildControl<BigNumAnimText>(gameObject, "imgGold/txtGold");
        txtSuper = Util.GetChildControl<BigNumAnimText>(gameObject, "imgSuper/txtSuper");
        // The gold button is the gold text object itself, which counts the taps.
        btnGold = Util.GetChildControl<Button>(gameObject, "imgGold/txtGold");
        levelRT = Util.GetChildControl<RectTransform>(gameObject, "levelProgress");
        btnLevel = Util.GetChildControl<Button>(gameObject, "btnLevel");
        btnSetting = Util.GetChildControl<Button>(gameObject, "btnSetting");
    }
    public void OnOpen()
    {
        Refresh();
        btnGold.onClick.AddListener(OnBtnGoldClick);
        btnLevel.onClick.AddListener(OnBtnLevelClick);
        btnSetting.onClick.AddListener(OnBtnSetClick);
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.SuperChange, OnSuperChange);
        Send.RegisterMsg(SendType.CanGradeUp, OnCanGradeUp);
        Send.RegisterMsg(SendType.ExpChange, OnExpChange);
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);

    }
    public void OnClose()
    {
        btnGold.onClick.RemoveListener(OnBtnGoldClick);
        btnLevel.onClick.RemoveListener(OnBtnLevelClick);
        btnSetting.onClick.RemoveListener(OnBtnSetClick);
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.SuperChange, OnSuperChange);
        Send.UnregisterMsg(SendType.CanGradeUp, OnCanGradeUp);
        Send.UnregisterMsg(SendType.ExpChange, OnExpChange);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
    }

    #region Message
    void OnSuperChange(object[] _objs)
    {
        SetSuper();
    }
    void OnWorldChange(object[] _objs)
    {
        Refresh();
    }
    void OnCanGradeUp(object[] _objs)
    {
        SetLevelActive(true);
    }
    void OnGoldChange(object[] _objs)
    {
        SetGold();
    }
    void OnExpChange(object[] _objs)
    {
        SetExp();
    }
    void OnGradeChange(object[] _objs)
    {
        Refresh();
    }
    #endregion     
    void Refresh()
    {
        SetGold();
        SetSuper();
        SetExp();
        SetLevel();
        // Either the level-up button or the level progress bar is shown, depending on whether a
        // grade-up is available.
        SetLevelActive(Singleton<GradeMgr>.Instance.CanGradeUp());
    }
    void SetGold()
    {
        // BigNumAnimText receives a target value rather than fixed text.
        txtGold.SetTarget(new BigNumber(Singleton<CurrencyMgr>.Instance.CurrentGold));
    }
    void SetSuper()
    {
        txtSuper.SetTarget(new BigNumber(Singleton<CurrencyMgr>.Instance.SuperGold));
    }
    void SetLevel()
    {
        // The level text may be missing from the prefab, and it is then skipped.
        if (txtLevel == null)
        {
            return;
        }
        txtLevel.text = RefLanguage.GetValue("Level") + " " + Singleton<GradeMgr>.Instance.CurGrade;
    }

    void SetLevelActive(bool isCanUpgrade)
    {
        Util.SetActiveExten(btnLevel.gameObject, isCanUpgrade);
        Util.SetActiveExten(levelRT.gameObject, !isCanUpgrade);       
    }

    void SetExp()
    {
        float _time = 0.2f;
        // A running fill tween is killed first so that two tweens never drive the fill at once.
        if (expTW != null)
        {
            expTW.Kill();
        }
        if (isSkipFillAnim)
        {
            imgFill.fillAmount = Singleton<GradeMgr>.Instance.GradeProgress();
            isSkipFillAnim = false;
        }
        else
        {
            // Animates to the new progress over 0.2 s.
            expTW = imgFill.DOFillAmount(Singleton<GradeMgr>.Instance.GradeProgress(), _time);
        }
    }
    void OnBtnLevelClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        // Opening the level screen is left to whatever listens for OpenLevelCollect.
        Send.SendMsg(SendType.OpenLevelCollect);
    }
    void OnBtnSetClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.OpenWindow<SettingWindow>();
    }
    void OnBtnGoldClick() { ClickCount++; }
}
