/// <summary>
/// Opens and closes windows by class; closing a window that is not open does nothing.
/// </summary>
public class WindowMgr : Singleton<WindowMgr>
{
    public void OpenWindow<T>() where T : BaseWindowWrapper<T>
    {
        BaseWindowWrapper<T>.Instance.Open();
    }

    public void CloseWindow<T>() where T : BaseWindowWrapper<T>
    {
        BaseWindowWrapper<T>.CloseInstance();
    }
}
