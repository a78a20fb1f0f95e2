using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled effect: Play restarts its particle systems and recycles the object when the longest
/// one has run its duration.
/// </summary>
public class RecycleParticle : MonoBehaviour
{
    private Coroutine m_recycleCo;

    public void Play()
    {
        float duration = 0f;
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.Clear();
            ps.Play();
            duration = Mathf.Max(duration, ps.main.duration);
        }
        // A replay cancels the pending recycle of the previous play.
        if (m_recycleCo != null)
        {
            StopCoroutine(m_recycleCo);
        }
        m_recycleCo = StartCoroutine(CoRecycle(duration));
    }

    IEnumerator CoRecycle(float duration)
    {
        yield return new WaitForSeconds(duration);
        m_recycleCo = null;
        Singleton<ObjectPool>.Instance.Recycle(gameObject);
    }
}
