using MoreMountains.Tools;

/// <summary>
/// Raised by RegionTravelManager: LoadRegion when a region becomes current, then RegionLoaded.
/// </summary>
public struct RegionEvents
{
    public RegionEventType Type;
    public Region Region;

    public static void Trigger(RegionEventType type, Region region)
    {
        MMEventManager.TriggerEvent(new RegionEvents { Type = type, Region = region });
    }
}
