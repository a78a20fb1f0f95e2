// Stand-in for the ad SDK wrapper (AdsHandler): ads are always ready and a shown ad raises its events at once.
using System;
using UnityEngine;

public partial class AdsHandler : MonoBehaviour
{
    private static AdsHandler s_Instance;

    // Lives on an asset object, so Engine.Reset drops it together with its subscribers.
    public static AdsHandler Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = Engine.CreateAsset("AdsHandler").AddComponent<AdsHandler>();
            return s_Instance;
        }
    }

    public string appKey;

    public event Action OnInterCloseEvent;
    public event Action OnRVShownEvent;
    public event Action OnRVCloseEvent;
    public event Action OnRVRewardUserEvent;

    public void Init() { }

    public bool IsInterADReady() { return true; }

    public void LoadInterAD() { }

    public void ShowInterAD()
    {
        Debug.Log("[Ads] interstitial shown and closed");
        OnInterCloseEvent?.Invoke();
    }

    public bool IsRewardADReady() { return true; }

    public void ShowRewardAD()
    {
        Debug.Log("[Ads] rewarded ad shown, reward given, closed");
        OnRVShownEvent?.Invoke();
        OnRVRewardUserEvent?.Invoke();
        OnRVCloseEvent?.Invoke();
    }
}
