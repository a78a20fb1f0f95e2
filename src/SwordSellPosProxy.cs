/*
 * On Awake, records this object's children in order as sword sell positions and exposes the list
 * read-only.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwordSellPosProxy : MonoBehaviour
{
    private List<Transform> swordSellPosList = new List<Transform>();
    public List<Transform> SwordSellPosList
    {
        get { return swordSellPosList; }
    }

    void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            swordSellPosList.Add(transform.GetChild(i));
        }
    }
}
