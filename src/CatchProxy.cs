/*
 * Reports what the claw's trigger touches: the first "Egg" after each enable sends CatchSuccess
 * with that egg, while "CatchBorder" sends CatchFail without latching, so a miss can be reported
 * repeatedly.
 */
using UnityEngine;

/// <summary>
/// 物体捕捉检测
/// </summary>
public class CatchProxy : MonoBehaviour
{
    private bool isCatch;
   
    private void OnEnable()
    {
       isCatch = false;
    }
    private void OnDisable()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isCatch) return;
        if (collision.tag == "Egg")
        {
            isCatch = true;
            Send.SendMsg(SendType.CatchSuccess, collision.gameObject);
        }
        else if (collision.tag == "CatchBorder")
        {
            Send.SendMsg(SendType.CatchFail);
        }
    }
}
