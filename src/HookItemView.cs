/*
 * A MonoBehaviour whose Start and Update methods are both empty.
 */
using UnityEngine;

public class HookItemView : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
