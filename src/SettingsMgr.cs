using UnityEngine;

/// <summary>
/// Sound and vibration switches, saved and on by default. There is no speaker or motor here, so
/// playing prints a line saying what plays.
/// </summary>
public class SettingsMgr : Singleton<SettingsMgr>
{
    const string OPEN_MUSIC = "OPEN_MUSIC";
    const string OPEN_VIBRATE = "OPEN_VIBRATE";

    bool m_openMusic = true;
    public bool OpenMusic
    {
        get { return m_openMusic; }
        set
        {
            m_openMusic = value;
            LocalSave.SetBool(OPEN_MUSIC, value);
        }
    }

    bool m_openVibrate = true;
    public bool OpenVibrate
    {
        get { return m_openVibrate; }
        set
        {
            m_openVibrate = value;
            LocalSave.SetBool(OPEN_VIBRATE, value);
        }
    }

    public void Init()
    {
        m_openMusic = LocalSave.GetBool(OPEN_MUSIC, true);
        m_openVibrate = LocalSave.GetBool(OPEN_VIBRATE, true);
    }

    public void Clear()
    {
    }

    /// <summary>
    /// A few windows pass b = false; what it meant is not known, so it changes nothing here.
    /// </summary>
    public void PlaySound(SoundType type, bool b = true)
    {
        if (OpenMusic)
        {
            Debug.Log("[Sound] " + type);
        }
    }

    public void PlayVibrate()
    {
        if (OpenVibrate)
        {
            Debug.Log("[Vibrate]");
        }
    }
}
