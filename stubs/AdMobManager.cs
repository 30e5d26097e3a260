// Stand-in for the ad service: no ad network here, so an interstitial is logged and at once
// dismissed.
using System;
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    public static AdMobManager instance;
    public bool IsAdLoaded = true;
    public Action OnAdsDismissed;

    void Awake()
    {
        instance = this;
    }

    public void ShowInterstitial(bool show)
    {
        Debug.Log("Interstitial ad shown");
        if (OnAdsDismissed != null)
            OnAdsDismissed();
    }
}
