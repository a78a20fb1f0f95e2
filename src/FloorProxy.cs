/*
 * Toggles exactly one of two child floor objects at a time. Init collects the children and hides
 * them, Show displays one by index, and Hide hides them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorProxy : MonoBehaviour {
    List<GameObject> floorList = new List<GameObject>();
	public void Init()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject _go = transform.GetChild(i).gameObject;
            floorList.Add(_go);
            _go.SetActive(false);
        }
        // Exactly two floor children are expected. Any other count is only logged.
        if (floorList.Count != 2)
        {
            Debug.LogError("Child count is wrong: " + name + " / " + floorList.Count);
        }
    }
    public void Show(int index)
    {
        // An index outside the list leaves every floor hidden.
        for (int i = 0; i < floorList.Count; i++)
        {
            if (i == index)
            {
                Util.SetActiveExten(floorList[i], true);
            }
            else
            {
                Util.SetActiveExten(floorList[i], false);
            }
        }
    }
    public void Hide()
    {
        foreach (var _go in floorList)
        {
            Util.SetActiveExten(_go, false);
        }
    }
}
