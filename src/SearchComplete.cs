/// <summary>
/// Tells the house that the current room has been searched.
/// </summary>
public class SearchComplete : IBoMessage
{
    public string Name => nameof(SearchComplete);
}
