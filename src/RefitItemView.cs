/*
 * Shows the upgrade progress of one world's refits. Each child of this object is named after a
 * RefitID, and its own children are level nodes, of which the first GetViewCount are active.
 * Refresh() sets every group without effects, while Refresh(searchName) updates one group and
 * animates newly shown nodes with a scale-in, a CreateRefitTip message and a ribbon particle. Init
 * must run before either, and SetData supplies the world's RefitInfo list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
/// <summary>
/// 改装module的数据视图
/// </summary>
public class RefitItemView : MonoBehaviour
{
    private List<RefitInfo> refitInfoList;
    private List<Transform> refitParentList = new List<Transform>();
    private float scaleTime = .65f;
    public void Init()
    {
        refitParentList.Clear();
        var childCount = transform.childCount;
        for (var i = 0; i < childCount; i++)
        {
            refitParentList.Add(transform.GetChild(i));
        }

        // Starts hidden; RefitViews activates only the current world's view.
        gameObject.SetActive(false);
    }
    public void SetData(List<RefitInfo> _refitInfoList)
    {
        refitInfoList = _refitInfoList;
    }

    public void ClearData()
    {
    }
    public void Refresh()
    {
        if (refitInfoList == null)
        {
            Debug.LogError("refitInfoList is null");
            return;
        }
        for (var i = 0; i < refitInfoList.Count; i++)
        {
            var row = refitInfoList[i];
            var searchName = row.refRefit.RefitID.ToString();
            if (refitParentList == null || refitParentList.Count <= 0) return;
            // Groups are matched by exact name, so a child whose name is not a RefitID is never
            // touched, and several children with the same name would all be updated.
            var matchingParents = refitParentList.Where(x => x.name == searchName);
            foreach (var tran in matchingParents)
            {
                var levelCount = row.GetViewCount();
                var childCount = tran.childCount;
                for (var j = 0; j < childCount; j++)
                {
                    Util.SetActiveExten(tran.GetChild(j).gameObject, j < levelCount);
                }
            }
        }
        
    }
    public void Refresh(string searchName)
    {
        if (refitInfoList == null)
        {
            Debug.LogError("refitInfoList is null");
            return;
        }
        RefitInfo info = null;
        // If several entries share the ID, the last one is used.
        var list = refitInfoList.Where(x => x.refRefit.RefitID.ToString() == searchName);
        foreach (var refitInfo in list)
        {
            info = refitInfo;
        }
        if (refitParentList == null || refitParentList.Count <= 0) return;
        
        var matchingParents = refitParentList.Where(x => x.name == searchName);
        foreach (var tran in matchingParents)
        {
            var levelCount = info.GetViewCount();
            var childCount = tran.childCount;
            GameObject lastVisibleChild = null;
            for (var j = 0; j < childCount; j++)
            {
                var child = tran.GetChild(j).gameObject;
                if (j < levelCount)
                {
                    // A node going from hidden to shown starts at scale zero and grows to full
                    // size over 0.65 seconds; a tip is sent with spawnPos zero and refitPos set to
                    // the node's position.
                    if (!child.activeSelf)
                    {
                        child.transform.localScale = Vector3.zero;
                        UITip tip;
                        tip.spawnPos = Vector3.zero;
                        tip.refitPos = child.transform.position;
                        tip.iconDes = info.GetIconDes();
                        tip.totalTime = RefitMgr.TIP_ANIM_TIME;
                        tip.imgName = "imgRefit";
                        Send.SendMsg(SendType.CreateRefitTip,tip);
                        child.transform.DOScale(1.0f, scaleTime).SetEase(Ease.Linear);
                    }
                    Util.SetActiveExten(child, true);
                }
                else
                {
                    Util.SetActiveExten(child, false);
                }
                // Tracks the last active node, which is the highest level reached, as the place
                // for the ribbon particle.
                if (child.activeSelf)
                {
                    lastVisibleChild = child;
                }
            }

            if (lastVisibleChild != null)
            {
                Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.ribbon,lastVisibleChild.transform.position);
            }
            else
            {
                Debug.LogError("Refit is null!");
            }
                

        }

    }

    
}
