/*
 * Makes the object pulse by growing and shrinking its uniform scale at speed units per second,
 * reversing direction at maxScale and minScale.
 */
using UnityEngine;

public class ScaleProxy : MonoBehaviour
{
    public float maxScale = 1.0f;
    public float minScale = 1.0f;
    public float speed = 1.0f;

    private float curScale;
    private Vector3 startScale;
    private bool isGrowing = true;

    private void Awake()
    {
        startScale = transform.localScale;
        // curScale starts from the x scale, so a non-uniform starting scale turns uniform on the
        // first frame.
        curScale = startScale.x;
    }

    private void Update()
    {
        if (isGrowing)
        {
            curScale += Time.deltaTime * speed;
            transform.localScale = new Vector3(curScale, curScale, curScale);
            // Direction flips only after the limit is crossed, so the scale can overshoot by one
            // frame's step. With the defaults of 1, 1 and 1, a start scale of 1 and a frame of
            // 0.02 s, the scale becomes 1.02, flips, and then falls back below 1.
            if (curScale >= maxScale)
            {
                isGrowing = false;
            }
        }
        else
        {
            curScale -= Time.deltaTime * speed;
            transform.localScale = new Vector3(curScale, curScale, curScale);
            if (curScale <= minScale)
            {
                isGrowing = true;
            }
        }
    }
}
