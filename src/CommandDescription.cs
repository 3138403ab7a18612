using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One text command split into words: "ms hp bob -5" has MethodName "ms" and Arguments
/// "hp", "bob", "-5". The flags tell which of GameActions' name groups the command belongs to.
/// </summary>
public class CommandDescription
{
    public string MethodName { get; }
    public List<string> Arguments { get; }

    public bool RequiresCharacter => GameActions.RequiredCharacterCommands.Contains(MethodName);
    public bool ModifiesStat => GameActions.ModifyStatCommands.Contains(MethodName);
    public bool RequiresResource => GameActions.RequiredResourceCommands.Contains(MethodName);
    public bool AddsResource => GameActions.AddsResourceCommands.Contains(MethodName);
    public bool StartsSearch => MethodName == GameActions.StartSearchMethodName;
    public bool RequiresCharacterGroup => MethodName == GameActions.IsInGroupMethodName;
    public bool RequiresItem => MethodName == GameActions.IsItemEquippedMethodName;
    public bool AddsItem => MethodName == GameActions.AddItemMethodName;

    /// <summary>
    /// The method name is lower-cased, as GenericGameActions keys its methods; the arguments are
    /// kept as written.
    /// </summary>
    public CommandDescription(string command)
    {
        var words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        MethodName = words.Length > 0 ? words[0].ToLower() : "";
        Arguments = words.Skip(1).ToList();
    }
}
