using System.Collections.Generic;

/// <summary>
/// Gives the canonical stat name for a stat name or its alias, in lower case. Names it does not
/// know, such as "any" or "all", pass through lower-cased.
/// </summary>
public static class StatAliasMapper
{
    private static readonly Dictionary<string, string> aliases = new Dictionary<string, string>
    {
        { "hp", "health" }
    };

    public static string Map(string alias)
    {
        alias = alias.ToLower();
        return aliases.TryGetValue(alias, out string stat) ? stat : alias;
    }
}
