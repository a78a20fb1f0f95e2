using UnityEngine;

public class ScaleProxy : MonoBehaviour
{
    public float maxScale = 1.0f;
    public float minScale = 1.0f;
    public float speed = 1.0f;

    private float timer;
    private Vector3 local;
    private bool isScale = true;

    private void Awake()
    {
        local = transform.localScale;
        // timer starts from the x scale, so a non-uniform starting scale turns uniform on the
        // first frame.
        timer = local.x;
    }

    private void Update()
    {
        if (isScale)
        {
            timer += Time.deltaTime * speed;
            transform.localScale = new Vector3(timer, timer, timer);
            // Ping-pongs between minScale and maxScale and may overshoot by one frame's step. With
            // equal limits it flips direction every frame.
            if (timer >= maxScale)
            {
                isScale = false;
            }
        }
        else
        {
            timer -= Time.deltaTime * speed;
            transform.localScale = new Vector3(timer, timer, timer);
            if (timer <= minScale)
            {
                isScale = true;
            }
        }
    }
}
