// Stand-in for ZYAdAggregate, the ZY SDK's ad aggregator: every zone asked for is received at once,
// and a video shown plays through (display, then complete).
using System;
using UnityEngine;

public class ZYAdAggregate : MonoBehaviour
{
    public enum ZYAGAdZoneType
    {
        Banner,
        Interstitial,
        Video
    }

    // Plain delegate fields, as in the SDK.
    public Action<string> kRefreshRemoteConfigFailedEvent;
    public Action kRefreshRemoteConfigSucccessEvent;
    public Action<ZYAGAdPlatformConfig> kAdDisplayEvent;
    public Action<ZYAGAdPlatformConfig> kAdCompleteEvent;
    public Action<ZYAGAdPlatformConfig> kAdRequestEvent;
    public Action<ZYAGAdPlatformConfig> kAdSkippedEvent;
    public Action<ZYAGAdPlatformConfig> kAdReceivedEvent;
    public Action<ZYAGAdPlatformConfig> kAdFailToReceiveEvent;

    public void Init()
    {
        Debug.Log("ZYAdAggregate.Init");
    }

    public void RefreshRemoteConfigs(params ZYAGAdZoneType[] types)
    {
        Debug.Log("ZYAdAggregate: remote configs refreshed for " + string.Join(", ", types));
        kRefreshRemoteConfigSucccessEvent?.Invoke();
    }

    public void InitBanner(string zone)
    {
        Load(zone, ZYAGAdZoneType.Banner);
    }

    public void InitInterstitial(string zone)
    {
        Load(zone, ZYAGAdZoneType.Interstitial);
    }

    public void InitVideo(string zone)
    {
        Load(zone, ZYAGAdZoneType.Video);
    }

    public void HideBanner(string zone)
    {
        Debug.Log("ZYAdAggregate: banner " + zone + " hidden");
    }

    public void ShowVideo(string zone)
    {
        ZYAGAdPlatformConfig config = new ZYAGAdPlatformConfig { zoneName = zone, zoneType = ZYAGAdZoneType.Video };
        kAdDisplayEvent?.Invoke(config);
        kAdCompleteEvent?.Invoke(config);
    }

    void Load(string zone, ZYAGAdZoneType type)
    {
        ZYAGAdPlatformConfig config = new ZYAGAdPlatformConfig { zoneName = zone, zoneType = type };
        kAdRequestEvent?.Invoke(config);
        kAdReceivedEvent?.Invoke(config);
    }
}
