/// <summary>
/// Character event kinds; CharacterDied is the only value.
/// </summary>
public enum CharacterEventType
{
    CharacterDied
}
