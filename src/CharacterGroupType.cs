/// <summary>
/// Three character groups: Idealist, Survivalist and Loner.
/// </summary>
public enum CharacterGroupType
{
    Idealist,
    Survivalist,
    Loner
}
