/*
 * Shows one sword model at a time from the child skinned meshes. Init collects the children once
 * and hides them, and SetSwordActive then makes exactly one visible and returns its renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwordProxy : MonoBehaviour
{
    public List<SkinnedMeshRenderer> swordList = new List<SkinnedMeshRenderer>();

    public void Init()
    {
        // The list is filled only when it is empty, so calling Init again does not add duplicates.
        // Children without a SkinnedMeshRenderer are still hidden but get no index.
        if (swordList.Count <= 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject go = transform.GetChild(i).gameObject;
                SkinnedMeshRenderer tmpSwordMR = go.GetComponent<SkinnedMeshRenderer>();
                if (tmpSwordMR != null)
                {
                    swordList.Add(tmpSwordMR);
                }
                Util.SetActiveExten(go, false);
            }
        }
    }

    public SkinnedMeshRenderer SetSwordActive(int index)
    {
        SkinnedMeshRenderer swordMR = null;
        // An out-of-range index logs an error, returns null and changes no visibility.
        if (index < 0 || index >= swordList.Count)
        {
            Debug.LogError("Sword index is wrong: " + index); ;
            return swordMR;
        }

        for (int i = 0; i < swordList.Count; i++)
        {
            // Every other sword is hidden in the same pass, so the previous choice needs no
            // separate cleanup.
            Util.SetActiveExten(swordList[i].gameObject, i == index);
            if (i == index)
            {
                swordMR = swordList[i];
            }
        }
        return swordMR;
    }
}
