using System;
using System.IO;
using System.Linq;

/// <summary>
/// Drives the game through the host as a player would: a fresh save folder and a seeded run per start.
/// </summary>
public static class Play
{
    public static string Folder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Starts the game in that folder (a new one when null) and waits past the logo into the menu.</summary>
    public static string Menu(string folder = null)
    {
        Session.Start(folder ?? Folder());
        return Session.Do("wait 2");
    }

    /// <summary>From the menu: New game, the intro skipped, the leader picked on the selection screen, its first card.</summary>
    public static string NewGame(string leader = null)
    {
        Menu();
        Do("click newGame", "key Escape");
        if (leader != null)
            Do("click slot_" + leader);
        return Do("click select");
    }

    /// <summary>Runs each input line and gives all that was printed.</summary>
    public static string Do(params string[] lines)
    {
        return string.Concat(lines.Select(Session.Do));
    }

    /// <summary>The last value printed for an object, or null.</summary>
    public static string Shown(string screen, string name)
    {
        return screen.Split('\n').Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).LastOrDefault();
    }

    /// <summary>The buttons of the last "buttons:" line.</summary>
    public static string[] Buttons(string screen)
    {
        return Shown(screen, "buttons").Split(", ");
    }

    /// <summary>The party member of that name.</summary>
    public static Character Member(string name)
    {
        return ManagerBase<CharactersContainer>.Instance.GetCharacters().Single(x => x.CharacterName == name);
    }
}
