using System;

/// <summary>
/// Type says which stat changes the modifier applies to: combat damage, events or travel.
/// </summary>
[Serializable]
public class BoItemEffect
{
    public BoItemEffectType Type;
    public StatModifier StatModifier;
}
