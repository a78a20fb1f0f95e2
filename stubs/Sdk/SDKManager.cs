// Stand-in for the native SDK bridge (SDKManager): a toast only prints.
using UnityEngine;

public class SDKManager
{
    public static SDKManager Instance { get; } = new SDKManager();

    public void MakeToast(string msg)
    {
        Debug.Log("[Toast] " + msg);
    }
}
