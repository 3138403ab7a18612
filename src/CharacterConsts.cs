/// <summary>
/// Lowercase keys for the four vital stats and two simple properties, matched in Character's
/// switches; KnownStats lists only the vital four.
/// </summary>
public class CharacterConsts
{
    public const string AllCharacters = "all";
    public const string Health = "health";
    public const string Stamina = "stamina";
    public const string Satiety = "satiety";
    public const string Morale = "morale";
    public const string AnyStat = "any";
    public const string Loyalty = "loyalty";
    public const string QuestProgress = "questprogress";

    public static string[] KnownStats = new string[] { Health, Stamina, Satiety, Morale };
}
