/// <summary>
/// Four item effect kinds: travel cost, max resources, combat damage, stat modifier.
/// </summary>
public enum BoItemEffectType
{
    TravelCost,
    MaxResources,
    CombatDamage,
    StatModifier
}
