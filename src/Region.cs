using UnityEngine;

/// <summary>
/// A region of the journey; its asset name is the name RegionTravelManager.LoadRegion takes.
/// </summary>
[CreateAssetMenu(fileName = "New Region", menuName = "BridaTor/Region")]
public class Region : ScriptableObject
{
    public RegionProperties RegionProperties;
    public BoEventRegion RegionOfEvents;
}
