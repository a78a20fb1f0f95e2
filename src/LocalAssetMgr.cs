using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets from Resources, keeping each one by path.
/// </summary>
public class LocalAssetMgr : Singleton<LocalAssetMgr>
{
    private Dictionary<string, Object> m_assetMap = new Dictionary<string, Object>();

    /// <summary>
    /// The sprite atlas + "/" + spriteName.
    /// </summary>
    public Sprite Load_UISprite(string atlas, string spriteName)
    {
        return Load<Sprite>(atlas + "/" + spriteName);
    }

    /// <summary>
    /// The prefab asset itself, not an instance.
    /// </summary>
    public GameObject Load_Prefab(string path)
    {
        return Load<GameObject>(path);
    }

    /// <summary>
    /// A kept asset is loaded again if it has been destroyed.
    /// </summary>
    public T Load<T>(string path) where T : Object
    {
        Object kept;
        m_assetMap.TryGetValue(path, out kept);
        T asset = kept as T;
        if (asset == null)
        {
            asset = Resources.Load<T>(path);
            m_assetMap[path] = asset;
        }
        return asset;
    }
}
