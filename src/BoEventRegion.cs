/// <summary>
/// Region tags: None, Default, then Region_1 through Region_15.
/// </summary>
public enum BoEventRegion
{
    None,
    Default,
    Region_1,
    Region_2,
    Region_3,
    Region_4,
    Region_5,
    Region_6,
    Region_7,
    Region_8,
    Region_9,
    Region_10,
    Region_11,
    Region_12,
    Region_13,
    Region_14,
    Region_15
}
