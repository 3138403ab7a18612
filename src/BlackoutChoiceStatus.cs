using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Analyze what changes on the choice will make
/// </summary>
public class BlackoutChoiceStatus {

    string requiredCharacter;
    readonly string[] requiredCharacterCommands = new[] { "isAlive" };
    readonly string[] modifyStatCommands = new[] { "ms", "modifyStat" };
    Dictionary<string, HashSet<string>> changedStats = new Dictionary<string, HashSet<string>>();

    /// <summary>
    /// Initializes the status with a given option.
    /// </summary>
    /// <param name="choice">Choice</param>
    public BlackoutChoiceStatus(IBlackoutChoice choice) {
        // Only the first isAlive condition counts; its first argument is the required character.
        requiredCharacter = null;
        // Throws if conditions is null; text is lower-cased so command and name matching ignore
        // case.
        var conditions = choice.conditions.ToLower().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        foreach(var condition in conditions) {
            var cmd = new CommandDescription(condition);
            if(requiredCharacterCommands.Any(s => s.ToLower() == cmd.MethodName.ToLower())) {
                requiredCharacter = cmd.Arguments[0];
                break;
            }
        }
        var actions = choice.actions.ToLower().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        foreach(var action in actions) {
            var cmd = new CommandDescription(action);
            if(modifyStatCommands.Any(s => s.ToLower() == cmd.MethodName.ToLower())) {
                // Argument order is stat then character, e.g. "ms hp bob" records hp for bob.
                var character = cmd.Arguments[1];
                var stat = cmd.Arguments[0];
                // Stats are normalised through aliases so IsChanging matches either spelling.
                stat = StatAliasMapper.Map(stat);
                if(!changedStats.ContainsKey(character))
                    changedStats[character] = new HashSet<string>();
                changedStats[character].Add(stat);
            }
        }
    }

    /// <summary>
    /// Returns null if doesn't requires, or name of required character.
    /// </summary>
    /// <returns></returns>
    public string GetRequiredCharacterName() => requiredCharacter;

    /// <summary>
    /// Check if this option has a potential change in the stat.
    /// </summary>
    /// <param name="characterName"></param>
    /// <param name="stat"></param>
    /// <returns></returns>
    public bool IsChanging(string characterName, string stat) {
        if(characterName == null || stat == null)
            return false;
        // Stored names are lower case, so the query is lowered too; the stat is only alias-mapped,
        // not lowered.
        characterName = characterName.ToLower();
        stat = StatAliasMapper.Map(stat);
        // A change recorded for "all" counts for every character.
        return
            changedStats.ContainsKey("all") && changedStats["all"].Contains(stat)
            || changedStats.ContainsKey(characterName) && changedStats[characterName].Contains(stat);
    }

}
