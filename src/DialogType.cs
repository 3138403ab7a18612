/// <summary>
/// Two dialog kinds; Triggered is first, so it is the default value.
/// </summary>
public enum DialogType
{
    Triggered,
    Random
}
