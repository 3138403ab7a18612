/// <summary>
/// Three difficulty levels; Easy is first, so it is the default value.
/// </summary>
public enum DifficultyLevel
{
    Easy,
    Normal,
    Hard
}
