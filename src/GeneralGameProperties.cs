using System;
using System.Collections.Generic;

/// <summary>
/// Progress kept apart from the run, so a new game keeps it.
/// </summary>
[Serializable]
public class GeneralGameProperties
{
    public List<string> UnlockedCharacters = new List<string>();
}
