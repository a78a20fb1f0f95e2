/*
 * Lists the worlds in a scroll view, using child objects already under the content node instead of
 * cloning a template. InitCtrl records those children in order. RefreshList pairs each WorldInfo
 * from WorldMgr with the child at the same index and binds it, reusing views on later opens. Gold,
 * grade, world-info and unlock messages only call Refresh on every view. When WorldMgr.IsAutoClose
 * is set, the window closes itself after five seconds; any close clears that flag and sends
 * CloseWorldWin.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldWindow : BaseWindowWrapper<WorldWindow> {
    ScrollRect sr;
    RectTransform transListParent;
    Button btnClose;

    List<WorldItemView> itemViewList = new List<WorldItemView>();
    List<GameObject> worldGoList = new List<GameObject>();

    protected override void InitCtrl() {
        sr = Util.GetChildControl<ScrollRect>(gameObject, "Root/SR");
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/Head/btnClose");
        // The count of these children caps how many worlds can be shown, since RefreshList indexes
        // worldGoList by world position.
        for (int i = 0; i < transListParent.childCount; i++)
        {
            worldGoList.Add(transListParent.GetChild(i).gameObject);
        }
    }

    protected override void OnOpen() {
        RefreshList();
        // A normalized position of 1 scrolls the list back to the top on every open.
        sr.verticalNormalizedPosition = 1;
        if (Singleton<WorldMgr>.Instance.IsAutoClose)
        {
            // Started only in auto-close mode; it calls Close after five seconds.
            StartCoroutine(DelayClose());
        }
    }

    protected override void InitMsg() {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.UnlockWorld, OnUnlockWorld);
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.WorldInfoChange, OnWorldInfoChange);
    }

    protected override void ClearMsg() {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.UnlockWorld, OnUnlockWorld);
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.WorldInfoChange, OnWorldInfoChange);
    }

    void OnGoldChange(object[] _objs) {
        Refresh();
    }

    void OnGradeChange(object[] _objs) {
        Refresh();
    }

    void OnWorldInfoChange(object[] _objs) {
        Refresh();
    }

    void OnUnlockWorld(object[] _objs) {
        Refresh();
    }

    void RefreshList() {
        List<WorldInfo> resultList = Singleton<WorldMgr>.Instance.worldInfoList;
        int count = resultList.Count;
        for (int i = 0; i < count; i++)
        {
            WorldInfo worldInfo = resultList[i];
            WorldItemView itemView = null;
            if (itemViewList.Count > i)
            {
                itemView = itemViewList[i];
            }
            else
            {
                itemView = new WorldItemView(worldGoList[i]);
                itemViewList.Add(itemView);
            }
            itemView.SetData(worldInfo);
        }

        // Views beyond the current world count get ClearData.
        for (int i = count; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }
    }

    void Refresh() {
        foreach (var itemView in itemViewList)
        {
            itemView.Refresh();
        }
    }

    void OnBtnCloseClick() {
        Close();
    }

    void Close() {
        if (Singleton<WorldMgr>.Instance.IsAutoClose)
        {
            // The flag is cleared so the next open does not auto-close unless WorldMgr sets it
            // again.
            Singleton<WorldMgr>.Instance.IsAutoClose = false;
        }
        Singleton<WindowMgr>.Instance.CloseWindow<WorldWindow>();
        // Sent after the window closes, for manual and automatic closes alike.
        Send.SendMsg(SendType.CloseWorldWin);
    }

    IEnumerator DelayClose() {
        yield return new WaitForSeconds(5);
        Close();
    }

}
