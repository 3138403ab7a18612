/*
 * Plain serializable data holders with no behaviour: RegionProperties groups a list of RegionRule
 * entries with a MaxEvents value.
 */
using System.Collections.Generic;
[System.Serializable]
public class RegionProperties
{
    public List<RegionRule> RegionRules;
    public int MaxEvents;
}

[System.Serializable]
public class RegionRule
{
    public RegionRuleType RegionRuleType;
    public int AmountOfEvents;
    public int ExecuteAtNumber;
    public string EventId;
    public BoEventSubtype BoEventSubtype;
    public bool IgnoreRegion;
}
