/*
 * Spawns particle effects from the object pool's Particles group, using the ParticleType name as
 * the prefab key. Each overload places the pooled object, makes sure it has a RecycleParticle,
 * starts it and returns it. ParticleType.None returns null and spawns nothing.
 */
using UnityEngine;
public class ParticleMgr : Singleton<ParticleMgr>
{
    public void Init()
    {
        PreLoadPrefab();
    }
    void PreLoadPrefab()
    {
    }
    public GameObject CreateParticle(ParticleType type, Transform parent, Vector3 spawnPos)
    {
        if (type == ParticleType.None)
        {
            return null;
        }
        GameObject obj = Singleton<ObjectPool>.Instance.Get("Particles", type.ToString(), parent, loadInScene: false);
        // The position is local to the given parent.
        obj.transform.localPosition = spawnPos;
        RecycleParticle recycle = Util.AddMissingComponent<RecycleParticle>(obj);
        recycle.Play();
        return obj;
    }
    public GameObject CreateParticle(ParticleType type, Vector3 spawnPos)
    {
        if (type == ParticleType.None)
        {
            return null;
        }
        GameObject obj = Singleton<ObjectPool>.Instance.Get("Particles", type.ToString(), loadInScene: false);
        RecycleParticle recycle = Util.AddMissingComponent<RecycleParticle>(obj);
        // World-space position, used when no parent is given.
        obj.transform.position = spawnPos;
        recycle.Play();
        return obj;
    }
    public GameObject CreateParticle(ParticleType type, Vector2 spawnPos, RectTransform parent)
    {
        if (type == ParticleType.None)
        {
            return null;
        }
        GameObject obj = Singleton<ObjectPool>.Instance.Get("Particles", type.ToString(), parent, loadInScene: false);
        RecycleParticle recycle = Util.AddMissingComponent<RecycleParticle>(obj);
        // UI overload: places by anchoredPosition inside the RectTransform parent, so the pooled
        // object must have a RectTransform.
        obj.GetComponent<RectTransform>().anchoredPosition = spawnPos;
        recycle.Play();
        return obj;
    }
}
