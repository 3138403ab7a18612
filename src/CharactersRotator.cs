using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the character assets and the party of the run. The party is Statics.CharactersRotation, so
/// it outlives the scene; each member is a copy of its asset. The party is saved with the run, and
/// a game scene that starts without a party restores it from the save.
/// </summary>
public class CharactersRotator : SaveableManagerBase<CharactersRotator>
{
    private const string SaveKey = "charactersRotation";

    public List<Character> AvailableCharacters = new List<Character>();

    public List<Character> Characters { get { return Statics.CharactersRotation; } }

    private bool InGame { get { return SceneManager.GetActiveScene().name == "Game"; } }

    /// <summary>
    /// Looks among the assets by name ignoring case; null for a null or unknown name.
    /// </summary>
    public Character GetCharacter(string charId)
    {
        return charId == null ? null : AvailableCharacters.FirstOrDefault(x => x.CharacterName.ToLower() == charId.ToLower());
    }

    /// <summary>
    /// A new party: the leader first, then the other enabled characters in asset order, three at
    /// most.
    /// </summary>
    public void SelectLeader(string characterName)
    {
        Character leader = GetCharacter(characterName);
        SetParty(new[] { leader }.Concat(AvailableCharacters.Where(x => x != leader && x.Enabled)).Take(3));
    }

    public void SetCharacters(string[] characterIds)
    {
        SetParty(characterIds.Select(GetCharacter));
    }

    /// <summary>
    /// Enables the asset and records it, so the selection screen shows it unlocked next time.
    /// </summary>
    public void UnlockCharacter(string charId)
    {
        Character character = GetCharacter(charId);
        character.Enabled = true;

        GeneralGameProperties properties = BoSaveLoadManager.Instance.LoadGeneralGameProperties();
        properties.UnlockedCharacters.Add(character.CharacterName);
        BoSaveLoadManager.Instance.SaveGeneralGameProperties(properties);
    }

    public override void Save()
    {
        BoSaveLoadManager.Instance.SaveFile.Save(SaveKey, Characters.Select(x => x.GetSerializableCharacter()).ToList());
    }

    /// <summary>
    /// Runs before CharactersContainer's Awake reads the party.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (InGame && Characters.Count == 0 && BoSaveLoadManager.Instance.SaveFile.KeyExists(SaveKey))
        {
            List<Perk> perks = ManagerBase<CharactersContainer>.Instance.AvailablePerks;
            Statics.CharactersRotation = BoSaveLoadManager.Instance.SaveFile.Load<List<SerializableCharacter>>(SaveKey)
                .Select(x => Restore(x, perks))
                .ToList();
        }
    }

    /// <summary>
    /// A party set during the game is shown at once.
    /// </summary>
    private void SetParty(IEnumerable<Character> assets)
    {
        Statics.CharactersRotation = assets.Select(Copy).ToList();

        if (ManagerBase<CharactersContainer>.Instance != null)
        {
            ManagerBase<CharactersContainer>.Instance.RefreshCharacters();
        }
    }

    private Character Copy(Character asset)
    {
        Character character = Instantiate(asset);
        character.name = asset.name;
        return character;
    }

    private Character Restore(SerializableCharacter saved, List<Perk> perks)
    {
        Character character = Copy(GetCharacter(saved.CharacterName));
        character.Health = saved.Health;
        character.Stamina = saved.Stamina;
        character.Satiety = saved.Satiety;
        character.Morale = saved.Morale;
        character.Loyalty = saved.Loyalty;
        character.QuestProgress = saved.QuestProgress;
        character.Buffs = saved.Buffs;
        character.Perks = perks.Where(x => saved.PerkNames.Contains(x.Name)).ToList();
        character.PersonalQuestTriggered = saved.PersonalQuestTriggered;
        character.DeathReason = saved.DeathReason;
        return character;
    }
}
