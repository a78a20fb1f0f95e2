/*
 * Each time the object is enabled, the bezier path of the PathCreator on the same object is
 * rebuilt from the world positions of its children, taken in child order.
 */
using System.Collections.Generic;
using UnityEngine;
using PathCreation;

public class QuicklyPathProxy : MonoBehaviour
{
    PathCreator pathCreator;

    void OnEnable()
    {
        pathCreator = gameObject.GetComponent<PathCreator>();

        List<Vector3> paths = new List<Vector3>();
        for (int i = 0; i < transform.childCount; i++)
        {
            paths.Add(transform.GetChild(i).position);
        }

        pathCreator.bezierPath.SetPoint(paths);
    }
}
