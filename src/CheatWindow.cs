/*
 * Debug panel. Its buttons open the log reporter, wipe the save and quit, or close the window, and
 * public handlers that take an int raise the grade or add gold or diamonds. Listeners are attached
 * in InitMsg and removed in ClearMsg.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CheatWindow : BaseWindowWrapper<CheatWindow>
{
    private Button btnClose;
    private Button btnLog;
    private Button btnClear;

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnLog = Util.GetChildControl<Button>(gameObject, "Root/btn/btnLog");
        btnClear = Util.GetChildControl<Button>(gameObject, "Root/btn/btnClear");
    }

    protected override void OnOpen()
    {
    }

    protected override void InitMsg()
    {
        btnLog.onClick.AddListener(OnBtnLogClick);
        btnClear.onClick.AddListener(OnBtnClearClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg()
    {
        btnLog.onClick.RemoveListener(OnBtnLogClick);
        btnClear.onClick.RemoveListener(OnBtnClearClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
    }

    private void OnBtnClearClick()
    {
        // Every LocalSave entry is deleted and the app quits immediately, so the next launch
        // starts from an empty save.
        LocalSave.DeleteAll();
        Application.Quit();
    }

    private void OnBtnLogClick()
    {
        // The reporter is shown first, then this window closes.
        SingletonMonoBehavior<Reporter>.Instance.DoShow();
        Singleton<WindowMgr>.Instance.CloseWindow<CheatWindow>();
    }

    private void OnBtnCloseClick()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<CheatWindow>();
    }

    //---------------------------------------–玩家升级----------------------------------------
    public void OnBtnLevelUpClick(int level)
    {
        // Adds the argument to the current grade; a negative argument lowers it.
        Singleton<GradeMgr>.Instance.CurGrade += level;
    }

    //---------------------------------------–增加数量----------------------------------------
    public void OnBtnAddGoldClick(int unit)
    {
        BigNumber _num = new BigNumber();
        // SetNumber's return value replaces _num, so the amount is always 100 scaled by the unit
        // argument in whatever way BigNumber defines.
        _num = _num.SetNumber(100, unit);
        Singleton<CurrencyMgr>.Instance.AddGold(_num, GoldType.Gold);
    }

    public void OnBtnAddDiamondClick(int unit)
    {
        BigNumber _num = new BigNumber();
        // Same pattern as gold, with a base of 5000, credited as Diamond.
        _num = _num.SetNumber(5000, unit);
        Singleton<CurrencyMgr>.Instance.AddGold(_num, GoldType.Diamond);
    }

}
