/// <summary>
/// Stat modifier sources Travel, Combat and Event, with underlying values 0 to 2.
/// </summary>
public enum StatModifierSource{Travel,Combat,Event}
