/*
 * Spins the object around its local z axis at 80 degrees per second. dir sets the sign: dir 1
 * turns at -80 degrees per second and dir -1 at +80.
 */
using UnityEngine;

public class ZRotateProxy : MonoBehaviour
{
    private float speed = -80f;

    [HeaderAttribute("旋转方向")]
    [SerializeField] public int dir = 1;

    private void Update()
    {
        transform.Rotate(new Vector3(0, 0, dir * speed * Time.deltaTime));
    
    }
}
