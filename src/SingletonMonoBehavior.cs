using UnityEngine;

/// <summary>
/// Component singleton: the scene's object if there is one, else a new persistent object.
/// </summary>
public class SingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so it is looked up again.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
            }
            if (m_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<T>();
            }
            return m_instance;
        }
    }
}
