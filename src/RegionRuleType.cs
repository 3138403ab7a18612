/// <summary>
/// Region rule kinds, Static or Random, with underlying values 0 and 1.
/// </summary>
public enum RegionRuleType { Static, Random}
