/*
 * Collects the object's direct children into a list on Init, so callers reach the cap pieces
 * through CapList; each call appends them again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 捕捉装饰盒子(分上下两块)
/// </summary>
public class CapProxy : MonoBehaviour
{
    private List<GameObject> capList = new List<GameObject>();

    public List<GameObject> CapList
    {
        get { return capList; }
    }

    public void Init()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            capList.Add(transform.GetChild(i).gameObject);
        }
    }
}
