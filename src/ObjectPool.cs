using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances of Resources prefabs ("folder/name"), reused after Recycle. A reused object keeps its
/// state; only its parent is set again.
/// </summary>
public class ObjectPool : Singleton<ObjectPool>
{
    // Recycled objects per prefab path.
    private Dictionary<string, List<GameObject>> m_poolMap = new Dictionary<string, List<GameObject>>();
    // The prefab path of each instance, since names gain "(Clone)".
    private Dictionary<GameObject, string> m_keyMap = new Dictionary<GameObject, string>();

    public GameObject Get(string folder, string name, bool loadInScene)
    {
        return Get(folder, name, null, loadInScene);
    }

    /// <summary>
    /// An active object under parent (kept in local space), recycled or new.
    /// </summary>
    public GameObject Get(string folder, string name, Transform parent = null, bool loadInScene = true)
    {
        string key = folder + "/" + name;
        GameObject go = null;
        List<GameObject> list;
        if (m_poolMap.TryGetValue(key, out list))
        {
            // Objects destroyed since they were recycled (with a parent, say) are dropped.
            while (go == null && list.Count > 0)
            {
                go = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }
        if (go == null)
        {
            go = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load<GameObject>(key));
            m_keyMap[go] = key;
        }
        go.transform.SetParent(parent, false);
        go.SetActive(true);
        return go;
    }

    public T GetObj<T>(string folder, string name) where T : Object
    {
        return Singleton<LocalAssetMgr>.Instance.Load<T>(folder + "/" + name);
    }

    /// <summary>
    /// Deactivates go and keeps it for the next Get of its prefab.
    /// </summary>
    public void Recycle(GameObject go, bool b = true)
    {
        go.SetActive(false);
        string key;
        if (!m_keyMap.TryGetValue(go, out key))
        {
            return;
        }
        List<GameObject> list;
        if (!m_poolMap.TryGetValue(key, out list))
        {
            list = new List<GameObject>();
            m_poolMap[key] = list;
        }
        // Recycling twice must not hand the object out twice.
        if (!list.Contains(go))
        {
            list.Add(go);
        }
    }
}
