/*
 * Turns one event choice into flat, queryable facts. The constructor parses the choice's
 * Conditions and Actions into command descriptions through TemporaryStaticGameActions and hands
 * each list to extractors that fill the public fields. Conditions yield the required character,
 * resources, character group and item. Actions yield per-character stat changes, added resources,
 * the search flag and the added item. IsModyfingStatForCharacter then reads ChangedStats together
 * with the character list given at construction, so that list's order must match the positions
 * that the char1, char2 and char3 aliases refer to.
 */
using System;
using System.Linq;
using System.Collections.Generic;
public class BoChoiceProperties
{
    private BoEventElementChoice choice;
    private List<Character> availableCharacters;
    /// <summary>
    /// Stays null when no condition requires a character; a char1 to char3 alias is replaced by
    /// that character's actual name.
    /// </summary>
    public string RequiredCharacter = null;
    /// <summary>
        /// Stat change per character's, the key is the character name.
        /// If the order is specified, the key would be char1, char2, char3
        /// </summary>
    public Dictionary<string, List<string>> ChangedStats = new Dictionary<string, List<string>>();
    /// <summary>
        /// List of resources that are required for the choice. 
        /// In price
        /// </summary>
    public List<string> RequiredResources = new List<string>();
    /// <summary>
        /// List of resources that are added by the choice.
        /// In bonus or gemble.
        /// </summary>
    public List<string> AddsResources = new List<string>();
    /// <summary>
    /// Comes only from actions, so it stays false when the choice has no Actions.
    /// </summary>
    public bool StartsSearch = false;
    /// <summary>
    /// Null unless a condition names a character group.
    /// </summary>
    public CharacterGroupType? RequiredCharacterGroup = null;
    public string ItemRequired = null;
    public string AddsItem = null;
    public BoChoiceProperties(BoEventElementChoice choice, List<Character> availableCharacters)
    {
        this.choice = choice;
        this.availableCharacters = availableCharacters;

        // Conditions and Actions are each optional; a null one leaves its related fields at their
        // defaults.
        if (this.choice.Conditions != null)
        {
            List<CommandDescription> conditionDescriptions = TemporaryStaticGameActions.ParseToCommandDescriptions(this.choice.Conditions);
            ExtractRequiredCharacterName(conditionDescriptions);
            ExtractRequiredResource(conditionDescriptions);
            ExtractRequiredCharacterGroup(conditionDescriptions);
            ExtractRequiredItems(conditionDescriptions);
        }
        if (this.choice.Actions != null)
        {
            List<CommandDescription> actionDescriptions = TemporaryStaticGameActions.ParseToCommandDescriptions(this.choice.Actions);
            ExtractStatsPerCharacter(actionDescriptions);
            ExtractModifiedResource(actionDescriptions);
            ExtractStartsSearch(actionDescriptions);
            ExtractAddedItems(actionDescriptions);
        }
    }

    /// <summary>
    /// Lowercases the name to find the character, then builds its positional alias, so the second
    /// character in the list gives "char2". Returns true when ChangedStats lists the mapped stat
    /// under "all" (or "all" lists "all"), under the lowercased name, or under that alias, and only
    /// if the character is not dead.
    /// </summary>
    public bool IsModyfingStatForCharacter(string characterName, string stat)
    {
        if (string.IsNullOrEmpty(characterName) ||
            string.IsNullOrEmpty(stat))
        {
            return false;
        }

        characterName = characterName.ToLower();
        stat = StatAliasMapper.Map(stat);
        // First throws if no character has this name, so callers must pass a name that is present
        // in availableCharacters.
        var character = availableCharacters.First(x => x.CharacterName.ToLower() == characterName);
        var characterIndexAlias = "char" + (availableCharacters.IndexOf(character) + 1);

        bool isModifying = ((ChangedStats.ContainsKey("all") && (ChangedStats["all"].Contains(stat) || ChangedStats["all"].Contains("all"))) ||
            (ChangedStats.ContainsKey(characterName) && ChangedStats[characterName].Contains(stat))
            || ChangedStats.ContainsKey(characterIndexAlias) &&  ChangedStats[characterIndexAlias].Contains(stat)) && !character.IsDead();


        return isModifying;
    }

    /// <summary>
    /// Only the first character-requiring condition counts, and only its first argument is read.
    /// </summary>
    private void ExtractRequiredCharacterName(List<CommandDescription> descriptions)
    {
        var charNameDescription = descriptions.FirstOrDefault(x => x.RequiresCharacter);
        if (charNameDescription != null)
        {
            RequiredCharacter = charNameDescription.Arguments.First();
            // Aliases resolve by list position, so char3 needs at least three available
            // characters; any other value is kept exactly as written.
            switch (RequiredCharacter)
            {
                case "char1":
                    RequiredCharacter = availableCharacters[0].CharacterName;
                    break;
                case "char2":
                    RequiredCharacter = availableCharacters[1].CharacterName;
                    break;
                case "char3":
                    RequiredCharacter = availableCharacters[2].CharacterName;
                    break;
            }
        }
    }

    private void ExtractRequiredResource(List<CommandDescription> descriptions)
    {
        // Every resource condition contributes its first argument, and duplicates are kept.
        var requiredResources = descriptions.Where(x => x.RequiresResource)
            .Select(x => x.Arguments.First());

        RequiredResources.AddRange(requiredResources);
    }

    private void ExtractRequiredCharacterGroup(List<CommandDescription> descriptions)
    {
        var charGroupDescription = descriptions.FirstOrDefault(x => x.RequiresCharacterGroup);

        if (charGroupDescription != null)
        {
            // Parsing ignores case but throws if the argument names no CharacterGroupType value.
            RequiredCharacterGroup = (CharacterGroupType)Enum.Parse(typeof(CharacterGroupType), charGroupDescription.Arguments.First(), true);
        }
    }

    private void ExtractRequiredItems(List<CommandDescription> descriptions)
    {
        var reqItemsDescription = descriptions.FirstOrDefault(x => x.RequiresItem);
        if (reqItemsDescription != null)
        {
            this.ItemRequired = reqItemsDescription.Arguments.First();
        }
    }

    private void ExtractStatsPerCharacter(List<CommandDescription> descriptions)
    {
        var changeStatDescriptions = descriptions.Where(x => x.ModifiesStat);
        foreach (var description in changeStatDescriptions)
        {
            // Argument 0 is the stat, mapped through StatAliasMapper; argument 1 is the key, which
            // may be a name, a charN alias or "all", and is stored as written.
            var stat = StatAliasMapper.Map(description.Arguments[0]);
            var characterName = description.Arguments[1];

            if (!ChangedStats.ContainsKey(characterName))
            {
                ChangedStats.Add(characterName, new List<string>());                
            }

            // Repeated actions for the same key and stat add the stat again, so a list can hold
            // duplicates.
            ChangedStats[characterName].Add(stat);
        }
    }

    private void ExtractModifiedResource(List<CommandDescription> descriptions)
    {
        var modifiedResources = descriptions.Where(x => x.AddsResource)
            .Select(x => x.Arguments.First());
        
        AddsResources.AddRange(modifiedResources);
    }

    private void ExtractStartsSearch(List<CommandDescription> descriptions)
    {
        // Any single action that starts a search is enough to set the flag.
        this.StartsSearch = descriptions.Any(x => x.StartsSearch);
    }

    private void ExtractAddedItems(List<CommandDescription> descriptions)
    {
        // Only the first item-adding action is kept; later ones are ignored.
        var addsItemDescription = descriptions.FirstOrDefault(x => x.AddsItem);

        if (addsItemDescription != null)
        {
            this.AddsItem = addsItemDescription.Arguments.First();
        }
    }
}
