// Stand-in for ZYAGAdPlatformConfig, the ZY ad aggregator's description of an ad zone, handed to
// ZYAdAggregate's ad events.
public class ZYAGAdPlatformConfig
{
    public string zoneName;
    public ZYAdAggregate.ZYAGAdZoneType zoneType;
}
