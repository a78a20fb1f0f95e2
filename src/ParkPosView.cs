/*
 * Controls which park slot markers are visible. Init gathers the first child of each entry in
 * parkPosList into HideSPList and hides it, so it must run before Refresh. Refresh then reads the
 * stage move level and the current data level from BottomDataMgr and shows only the markers whose
 * index falls between those two limits.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class ParkPosView : MonoBehaviour
{
    public List<Transform> parkPosList;
    private List<GameObject> HideSPList;
    private List<int> hideCountList;

    public ParkPosView()
    {
        parkPosList = new List<Transform>();
        HideSPList = new List<GameObject>();

        hideCountList = new List<int> { 1, 4, 9, 16, 30 };
    }

    public void Init()
    {
        for (int i = 0; i < parkPosList.Count; i++)
        {
            Transform tf = parkPosList[i].GetChild(0);
            if (tf == null)
            {
                Debug.LogError("Park Pos is null!");
                continue;
            }
            Util.SetActiveExten(tf.gameObject, false);
            HideSPList.Add(tf.gameObject);
        }
    }

    public void Refresh()
    {
        int stageMoveLevel = Singleton<BottomDataMgr>.Instance.GetStageMoveLevel();
        int dataLevel = Singleton<BottomDataMgr>.Instance.GetCurDatas().stageData.DataLevel;

        // hideCountList has five entries, so a stageMoveLevel of 5 or more logs an error and
        // leaves every marker unchanged.
        if (hideCountList.Count <= stageMoveLevel)
        {
            Debug.LogError(string.Format("Hide count is wrong {0}", stageMoveLevel));
            return;
        }

        // Markers 0 through dataLevel are hidden, those from dataLevel+1 up to hideCount-1 are
        // shown, and the rest are hidden. For example, stageMoveLevel 1 gives hideCount 4; with
        // dataLevel 1, markers 0 and 1 are hidden, 2 and 3 are shown, and 4 onward are hidden.
        int hideCount = hideCountList[stageMoveLevel];
        for (int i = 0; i < HideSPList.Count; i++)
        {
            GameObject go = HideSPList[i];
            if (i <= dataLevel)
            {
                Util.SetActiveExten(go, false);
                continue;
            }
            else if (i < hideCount)
            {
                Util.SetActiveExten(go, true);
                continue;
            }

            Util.SetActiveExten(go, false);
        }
    }
}
