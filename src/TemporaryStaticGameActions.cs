using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The one GameActions of the game, through which the story's text commands run. A script holds
/// one command a line.
/// </summary>
public static class TemporaryStaticGameActions
{
    private static readonly GameActions gameActions = new GameActions();

    /// <summary>
    /// Throws on a command that cannot run, so the console shows it; the story's commands pass
    /// false and only log it.
    /// </summary>
    public static void Do(string script, bool throwIfCannotRun = true)
    {
        foreach (var command in Lines(script))
        {
            gameActions.InvokeByName(command, throwIfCannotRun);
        }
    }

    /// <summary>
    /// Runs each command of the list in order; a null list runs nothing.
    /// </summary>
    public static void Execute(List<string> commands)
    {
        if (commands == null)
        {
            return;
        }

        foreach (var command in commands)
        {
            Do(command, false);
        }
    }

    /// <summary>
    /// True when every condition of the script holds.
    /// </summary>
    public static bool Check(string script)
    {
        return Lines(script).All(x => gameActions.InvokeByName<bool>(x));
    }

    /// <summary>
    /// True when every condition holds; a null or empty list holds.
    /// </summary>
    public static bool Check(List<string> conditions)
    {
        return conditions == null || conditions.All(x => Check(x));
    }

    public static string AsString(string command)
    {
        return gameActions.AsString(command);
    }

    public static List<CommandDescription> ParseToCommandDescriptions(List<string> commands)
    {
        return gameActions.ParseToDescriptions(commands);
    }

    private static IEnumerable<string> Lines(string script)
    {
        return script.Split('\n').Select(x => x.Trim()).Where(x => x.Length > 0);
    }
}
