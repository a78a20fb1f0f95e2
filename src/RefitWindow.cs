/*
 * Shows the refit options of the current world as a scrolling list of reusable row views. On every
 * opening, RefreshList asks RefitMgr for the sorted list of the current world, binds it to the
 * rows, hides any extras and sizes the content, then scrolls back to the top. Gold, grade and
 * refit-info messages only re-read the existing rows through Refresh, so the row set changes only
 * when the window is opened again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 优化窗口
/// </summary>
public class RefitWindow : BaseWindowWrapper<RefitWindow>
{
    private ScrollRect sr;
    private RectTransform transListParent;
    private GridLayoutGroup layoutGroup;
    private GameObject itemPrefab;
    private Button btnClose;

    private List<RefitUIItemView> itemViewList = new List<RefitUIItemView>();

    protected override void InitCtrl()
    {
        sr = Util.GetChildControl<ScrollRect>(gameObject, "Root/SR");
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content");
        layoutGroup = Util.GetChildControl<GridLayoutGroup>(gameObject, "Root/SR/content");
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content/refitting").gameObject;
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        // The template row lives inside the content and is hidden, so only its clones appear in
        // the list.
        itemPrefab.SetActive(false);
    }
    protected override void OnOpen()
    {       
        RefreshList();
        // A value of 1 is the top of a vertical ScrollRect; it is set after the list is filled so
        // that each opening starts at the first item.
        sr.verticalNormalizedPosition = 1;
    }
    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.RefitUIInfoChange, OnRefitInfoChange);
    }
    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.RefitUIInfoChange, OnRefitInfoChange);
    }

    private void OnRefitInfoChange(object[] _objs)
    {
        Refresh();
    }

    private void OnGoldChange(object[] _objs)
    {
        Refresh();
    }
    private void OnGradeChange(object[] _objs)
    {
        Refresh();
    }

    private void RefreshList()
    {
        int nowWorldID = Singleton<WorldMgr>.Instance.CurWorldID;
        List<RefitInfo> refitInfoList = Singleton<RefitMgr>.Instance.GetSortRefitInfoList(nowWorldID);
        int refitCount = refitInfoList.Count;
        for (int i = 0; i < refitCount; i++)
        {
            RefitInfo refitInfo = refitInfoList[i];
            RefitUIItemView itemView = null;
            // Views are reused by index, and a new clone is made only when this world has more
            // options than there are existing views.
            if(itemViewList.Count>i)
            {
                itemView = itemViewList[i];
            }
            else
            {
                itemView = new RefitUIItemView(Object.Instantiate(itemPrefab, transListParent, false));
                itemViewList.Add(itemView);
            }
            itemView.SetData(refitInfo);
        }
        // Extra views left from a world with more options are hidden and unbound instead of
        // destroyed.
        for (int i = refitCount; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }
        // The content height is one row taller than the item count: 5 items with a cell height of
        // 100 and spacing of 20 give 6 × 120 = 720.
        transListParent.sizeDelta = new Vector2(0, (refitCount + 1) * (layoutGroup.cellSize.y + layoutGroup.spacing.y));
    }

    private void Refresh()
    {
        foreach (var item in itemViewList)
        {
            // Each view re-reads its own bound data, and no rows are added or removed here.
            item.Refresh();
        }
    }
    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<RefitWindow>();
    }
}
