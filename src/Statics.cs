using System.Collections.Generic;

/// <summary>
/// State of the current run shared between scenes. Reset starts a new run and keeps the settings.
/// </summary>
public static class Statics
{
    public static GameState GameState;
    public static int EventsExecuted;
    public static int LocalEventsExecuted;
    public static float TravelMoveSpeed;
    public static float DistanceInKm;
    public static List<Character> CharactersRotation = new List<Character>();
    public static string[] LastEventTags = new string[0];
    public static List<string> Marks = new List<string>();
    public static Dictionary<string, int> GlobalIntProperties = new Dictionary<string, int>();
    public static List<BoSummary> Summaries = new List<BoSummary>();
    public static Ending Ending;
    public static SettingsState SettingsState = new SettingsState();

    public static void Reset()
    {
        GameState = GameState.Game;
        EventsExecuted = 0;
        LocalEventsExecuted = 0;
        TravelMoveSpeed = 0;
        DistanceInKm = 0;
        CharactersRotation = new List<Character>();
        LastEventTags = new string[0];
        Marks = new List<string>();
        GlobalIntProperties = new Dictionary<string, int>();
        Summaries = new List<BoSummary>();
        Ending = null;
    }

    /// <summary>
    /// Records a copy of the summary with the turn it was added at; a summary without its own
    /// image takes the element's.
    /// </summary>
    public static void AddSummary(BoSummary summary, BoEventElement element)
    {
        Summaries.Add(new BoSummary
        {
            SummaryKey = summary.SummaryKey,
            SummaryPriority = summary.SummaryPriority,
            ImagePath = string.IsNullOrEmpty(summary.ImagePath) ? element.ImagePath : summary.ImagePath,
            AddedAt = EventsExecuted
        });
    }
}
