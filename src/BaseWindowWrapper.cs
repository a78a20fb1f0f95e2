using UnityEngine;

/// <summary>
/// Base of every window: one cached instance per class, made from the prefab "UI/" + class name
/// under "UIRoot" and kept inactive while closed. InitCtrl runs once, before the first open.
/// </summary>
public class BaseWindowWrapper<T> : MonoBehaviour where T : BaseWindowWrapper<T>
{
    private const string UI_ROOT = "UIRoot";
    private static T m_instance;

    private bool m_isOpen;

    /// <summary>
    /// Created on first use, so SetData may be called before the window opens.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = Create();
            }
            return m_instance;
        }
    }

    static T Create()
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("UI/" + typeof(T).Name), GetUIRoot());
        go.name = typeof(T).Name;
        T window = go.AddMissingComponent<T>();
        // Controls are looked up while the prefab copy is still active, so child searches find them.
        window.InitCtrl();
        go.SetActive(false);
        return window;
    }

    static Transform GetUIRoot()
    {
        GameObject root = GameObject.Find(UI_ROOT);
        if (root == null)
        {
            root = new GameObject(UI_ROOT);
            DontDestroyOnLoad(root);
        }
        return root.transform;
    }

    /// <summary>
    /// Opening an open window only brings it to the front.
    /// </summary>
    internal void Open()
    {
        if (m_isOpen)
        {
            transform.SetAsLastSibling();
            return;
        }
        m_isOpen = true;
        OnPreOpen();
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        InitMsg();
        OnOpen();
    }

    /// <summary>
    /// Closes the instance if it exists and is open; never creates it.
    /// </summary>
    internal static void CloseInstance()
    {
        BaseWindowWrapper<T> window = m_instance;
        if (window == null || !window.m_isOpen)
        {
            return;
        }
        window.m_isOpen = false;
        window.ClearMsg();
        window.OnClose();
        window.gameObject.SetActive(false);
    }

    protected virtual void InitCtrl()
    {
    }

    protected virtual void OnPreOpen()
    {
    }

    protected virtual void OnOpen()
    {
    }

    protected virtual void OnClose()
    {
    }

    protected virtual void InitMsg()
    {
    }

    protected virtual void ClearMsg()
    {
    }
}
