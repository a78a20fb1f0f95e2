/*
 * Spins the object every frame around its local axes. speed is in degrees per second per axis, and
 * multiplying by frame time keeps the rate independent of frame rate.
 */
using UnityEngine;

public class RotateProxy : MonoBehaviour
{
    [HeaderAttribute("旋转速度")]
    [SerializeField] public Vector3 speed;

    private void Update()
    {
        transform.Rotate(new Vector3(speed.x * Time.deltaTime, speed.y * Time.deltaTime, speed.z * Time.deltaTime));
    }
}
