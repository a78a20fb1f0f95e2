/*
 * A MonoBehaviour whose Start and Update methods are both empty.
 */
using UnityEngine;

public class HookViews : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
