using DG.Tweening;
using UnityEngine;

public class StagePosProxy : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
