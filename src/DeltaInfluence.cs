/// <summary>
/// Four delta influence modes: None, Addition, Multiplier and PartAddition.
/// </summary>
public enum DeltaInfluence
{
    None,
    Addition,
    Multiplier,
    PartAddition
}
