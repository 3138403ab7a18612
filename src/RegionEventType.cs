/// <summary>
/// Two region event kinds, with underlying values 0 and 1 in order.
/// </summary>
public enum RegionEventType { LoadRegion, RegionLoaded}
