using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the regions and the current one, which is the first until another is loaded. The current
/// region is saved with the run and restored in Awake, before the event queue's Start reads it.
/// </summary>
public class RegionTravelManager : SaveableManagerBase<RegionTravelManager>
{
    private const string CurrentRegionKey = "currentRegion";

    [SerializeField] private List<Region> regions;

    private Region currentRegion;

    public Region GetCurrentRegion()
    {
        return currentRegion;
    }

    /// <summary>
    /// Makes the named region current; the queue reloads on LoadRegion and the window starts the
    /// region's first event on RegionLoaded. An unknown name throws.
    /// </summary>
    public void LoadRegion(string regionName)
    {
        currentRegion = GetRegion(regionName);
        RegionEvents.Trigger(RegionEventType.LoadRegion, currentRegion);
        RegionEvents.Trigger(RegionEventType.RegionLoaded, currentRegion);
    }

    public override void Save()
    {
        ManagerBase<BoSaveLoadManager>.Instance.SaveFile.Save<string>(CurrentRegionKey, currentRegion.name);
    }

    protected override void Awake()
    {
        base.Awake();
        var saveFile = ManagerBase<BoSaveLoadManager>.Instance.SaveFile;
        currentRegion = saveFile.KeyExists(CurrentRegionKey) ? GetRegion(saveFile.Load<string>(CurrentRegionKey)) : regions.First();
    }

    private Region GetRegion(string regionName)
    {
        return regions.First(x => x.name.ToLower() == regionName.ToLower());
    }
}
