using UnityEngine;

/// <summary>
/// The boot object's script: loads the tables, starts the battle and drives BattleMgr each frame.
/// </summary>
public class GameMgr : MonoBehaviour
{
    private const float PHONE_X_ASPECT = 2f;
    private const float IPAD_ASPECT = 1.5f;

    private bool isFocusOut;

    private void Awake()
    {
        RefLoader.LoadAll();
        Singleton<BattleMgr>.Instance.deviceType = GetDeviceType();
        Singleton<BattleMgr>.Instance.Init();
        Singleton<WindowMgr>.Instance.OpenWindow<MainWindow>();
        Singleton<BattleMgr>.Instance.StartBattle();
    }

    private void Update()
    {
        Singleton<BattleMgr>.Instance.Update();
    }

    private void LateUpdate()
    {
        Singleton<BattleMgr>.Instance.LateUpdate();
    }

    private void OnDestroy()
    {
        Singleton<BattleMgr>.Instance.Clear();
    }

    private void OnApplicationPause(bool pause)
    {
        SetFocusOut(pause);
    }

    private void OnApplicationFocus(bool focus)
    {
        SetFocusOut(!focus);
    }

    /// <summary>
    /// Pause and focus both report the same switch, so only the first of the two is sent; the
    /// focus the app starts with sends nothing.
    /// </summary>
    private void SetFocusOut(bool _isFocusOut)
    {
        if (isFocusOut == _isFocusOut)
            return;
        isFocusOut = _isFocusOut;
        Send.SendMsg(isFocusOut ? SendType.FocusOut : SendType.FocusOn);
    }

    /// <summary>
    /// From the screen's height over width: about 2:1 or taller is PhoneX, about 4:3 is Ipad.
    /// </summary>
    private static DeviceType GetDeviceType()
    {
        float aspect = (float)Screen.height / Screen.width;
        if (aspect >= PHONE_X_ASPECT)
            return DeviceType.PhoneX;
        if (aspect <= IPAD_ASPECT)
            return DeviceType.Ipad;
        return DeviceType.Phone;
    }
}
