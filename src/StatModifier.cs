using System;

/// <summary>
/// Changes a stat change by DeltaInfluence: Addition adds Value, Multiplier multiplies by it,
/// PartAddition adds that part of the change, None leaves it.
/// </summary>
[Serializable]
public class StatModifier
{
    public string StatName;
    public DeltaInfluence DeltaInfluence;
    public float Value;

    public float Apply(float value)
    {
        switch (DeltaInfluence)
        {
            case DeltaInfluence.Addition:
                return value + Value;

            case DeltaInfluence.Multiplier:
                return value * Value;

            case DeltaInfluence.PartAddition:
                return value + value * Value;

            default:
                return value;
        }
    }
}
