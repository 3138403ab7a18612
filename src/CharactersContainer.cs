/*
 * Manages the party: it takes the character list from the rotator, builds a side panel and an
 * inventory window for each character, and carries out scripted commands addressed by character
 * id, slot alias or group. A stat change passes through perk modifiers, then equipped item
 * effects, then difficulty scaling before it reaches the character. Stat changes, kills and turn
 * buffs end with a loss check that calls the lose screen once every character is dead. The
 * characters and characterWindows lists are filled together by SetupCharacter, so
 * RefreshCharacters (run from Awake) must finish before ids resolve. CharacterDied events received
 * through the event listener unequip equippable first slots in the dead character's window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class CharactersContainer
: ManagerBase<CharactersContainer>
, MMEventListener<CharacterEvent>
{
    /// <summary>
    /// Panel prefab placed under this object's vertical layout; SetupCharacter expects an
    /// ICharacterPanelController and an Image on it.
    /// </summary>
    public GameObject CharacterUIPrefab;
    /// <summary>
    /// Looked up by exact, case-sensitive Name in AddPerk.
    /// </summary>
    public List<Perk> AvailablePerks;
    /// <summary>
    /// One sprite is picked at random for each panel background.
    /// </summary>
    public List<Sprite> CharacterPanelSprites;
    public GameObject Losescreen;

    /// <summary>
    /// Window prefab placed under this object's parent; it must carry a CharacterWindow component.
    /// </summary>
    [SerializeField] private GameObject characterWindowPrefab;
    [SerializeField] private InventoryInputManager inventoryInputManager;
    /// <summary>
    /// One window per character, matched by Character reference; rebuilt by RefreshCharacters and
    /// edited by ReplaceDeadCharacter.
    /// </summary>
    [SerializeField][HideInInspector] private List<CharacterWindow> characterWindows;

    /// <summary>
    /// Stat sounds play only when both clips are assigned.
    /// </summary>
    [SerializeField] private AudioClip statIncreaseClip;
    [SerializeField] private AudioClip statDecreaseClip;
    public AudioClip CharacterUnlockedClip;
    public AudioClip PerkUnlockedClip;
    public AudioClip BuffRegisteredClip;

    private List<Character> characters = new List<Character>();
    /// <summary>
    /// Stat most recently changed by ModifyStat or a turn buff; GetDeathReason builds its text from
    /// it.
    /// </summary>
    private string lastStatChanged;   
    /// <summary>
    /// Names of dead characters swapped out by ReplaceDeadCharacter, so InTeam still counts them.
    /// </summary>
    private List<string> replacedCharacters = new List<string>();
    
    public void ModifyStat(string characterId, string statName, float value)
    {
        ModifyStat(characterId, statName, value, StatModifierSource.Event);
    }
    
    /// <summary>
    /// The modifier source decides which item effects apply; the overload without it uses Event.
    /// </summary>
    public void ModifyStat(string characterId, string statName, float value, StatModifierSource source)
    {
        // An alias such as "hp" is mapped first, so perks, items and the death reason match it.
        statName = StatAliasMapper.Map(statName);
        // Only the exact lowercase "all" fans out; each per-character call runs its own loss
        // check.
        if (characterId == "all")
        {
            ModifyStatForEveryone(statName, value, source);
            return;
        }

        Character character = null;
        // Slot aliases index by position and throw if the party has fewer members; other ids match
        // names case-insensitively. An unknown id changes nothing, but the loss check still runs.
        switch (characterId)
        {
            case "char1":
            case "{char1}":
                character = characters[0];
                break;

            case "char2":
            case "{char2}":
                character = characters[1];
                break;

            case "char3":
            case "{char3}":
                character = characters[2];
                break;

            default:
                character =  characters.FirstOrDefault(x => x.CharacterName.ToLower() == characterId.ToLower());
                break;
        }

        if (character != null)
        {
            lastStatChanged = statName;

            CharacterWindow characterWindow = characterWindows.FirstOrDefault(x => x.Character == character);

            // Order is perks, items, difficulty. Example: a final -10 on Easy becomes -7 and on
            // Hard -11.5.
            value = ApplyPerkMods(characterWindow, statName, value, source);
            value = ApplyItemMods(characterWindow, statName, value, source);
            value = ApplyDifficulty(value);

            character.ModifyStat(statName, value);

            // The sound follows the fully modified value, so a change reduced to zero plays
            // nothing.
            PlayStatChangeAudioClip(value);
        }

        CheckLose();
    }

    public void ModifyStatForEveryone(string statName, float value)
    {
        ModifyStatForEveryone(statName, value, StatModifierSource.Event);
    }

    public void ModifyStatForEveryone(string statName, float value, StatModifierSource source)
    {
        characters.ForEach(x => ModifyStat(x.CharacterName, statName, value, source));
    }

    /// <summary>
    /// Bypasses the modifiers and does not update lastStatChanged, so the death reason reflects the
    /// previous stat change.
    /// </summary>
    public void Kill(string charId, string statName)
    {
        Character character = GetCharacter(charId);

        if (character != null)
        {
            character.Kill(statName);
        }

        CheckLose();
    } 

    /// <summary>
    /// Percentage of current over maximum, summed over living characters only, compared
    /// inclusively. Example: currents 30 and 20 of maxima 100 and 100 give 25, so a threshold of 30
    /// returns true. With no one alive both sums are 0, 0/0 is NaN and the result is false.
    /// </summary>
    public bool CumulativeStatLessThan(string statName, float value)
    {
        float maxTotal = characters.Where(x => !x.IsDead()).Sum(x => x.GetStat(statName).GetMaxValue());
        float currentTotal = characters.Where(x => !x.IsDead()).Sum(x => x.GetStat(statName).Value);

        return (currentTotal * 100) / maxTotal <= value;
    }

    public void ChangeSimpleProperty(string propertyName, string charId, float value)
    {
        List<Character> targetingCharacters = new List<Character>();
        // A name that parses as a group returns true even with no members, so that group targets
        // nobody rather than falling through to "all" or a name lookup.
        if (!TryGetCharactersByGroup(charId, targetingCharacters))
        {
            if (charId.ToLower() == "all")
            {
                targetingCharacters = characters.ToList();
            }
            else
            {
                Character character =  GetCharacter(charId);
                if (character != null)
                {
                    targetingCharacters.Add(character);
                }
            }
            
        }

        if (targetingCharacters.Count > 0)
        {
            foreach (Character character in targetingCharacters)
            {
                character.ChangeSimpleProperty(propertyName, value);
            }
        }
    }

    public void RegisterBuff(string characterId, BuffBase buff)
    {
        Character character = GetCharacter(characterId);
        if (character != null)
        {
            character.RegisterBuff(buff);
        }
    }

    public void RegisterBuffForEveryone(BuffBase buff)
    {
        // Each character receives its own clone; the passed buff itself is never registered.
        characters.ForEach(x => x.RegisterBuff(buff.Clone() as BuffBase));
    }

    public void TriggerTurnBasedBuffs()
    {
        characters
        .ForEach(x => 
        {
            // Iterates a copy of each buff collection so ApplyBuff may change it mid-loop; dead
            // characters' buffs are applied too.
            x.Buffs.ToList().ForEach(b => 
            {
            b.ApplyBuff(x);
            // After the loop this holds the stat of the last buff applied across the whole party.
            lastStatChanged = b.GetStatName();
            });
        });

        CheckLose();
    }

    public void Say(string characterId, string text)
    {
        Character character = GetCharacter(characterId);
        if (character != null && !character.IsDead())
        {
            character.Say(text);
        }
    }

     public void Hit(string characterId)
    {
        Character character = GetCharacter(characterId);
        if (character != null && !character.IsDead())
        {
            // One random on-hit line is chosen per hit.
            DialogEntry randomText = character.OnHitDialogs.Entries.GetRandomElement();
            character.Hit(randomText.LocalizedText);
        }
    }

    public bool AreAllCharactersDead()
    {
        return characters.All(x => x.IsDead());
    }

    public string GetDeathReason()
    {
        // Any stat outside the known list, including none yet, gets the generic reason; otherwise
        // the key is "DeathReason_" plus the lowercased stat.
        if (!CharacterConsts.KnownStats.Contains(lastStatChanged))
        {
            return ManagerBase<LocalizationManager>.Instance.GetLocalizedString("DeathReason_unknown");
        }

        return ManagerBase<LocalizationManager>.Instance.GetLocalizedString($"DeathReason_{lastStatChanged.ToLower()}");
    }

    public bool InTeam(string charId)
    {
        // Replaced members match only by exact stored name, while current members match through
        // GetCharacter.
        return GetCharacter(charId) != null  || replacedCharacters.Contains(charId);
    }

    public bool AnyInTeam2(string charId1, string charId2)
    {
        return InTeam(charId1) || InTeam(charId2);
    }

     public bool AnyInTeam3(string charId1, string charId2, string charId3)
    {
        return AnyInTeam2(charId1, charId2) || InTeam(charId3);
    }

    public bool IsAlive(string charId)
    {
        Character character = GetCharacter(charId);
        // Replaced characters give false here because GetCharacter no longer finds them.
        return InTeam(charId) && character != null && !character.IsDead();
    }

    public bool AnyAlive2(string charId1, string charId2)
    {
        return IsAlive(charId1) || IsAlive(charId2);
    }
    
    public bool AnyAlive3(string charId1, string charId2, string charId3)
    {
        return AnyAlive2(charId1, charId2) || IsAlive(charId3);
    }

    public bool AreAlive(int count)
    {
        // At least count living characters.
        return characters.Where(x => !x.IsDead()).Count() >= count;
    }

    public bool AreDead(int count)
    {
        // Exactly count dead characters, not at least.
        return characters.Where(x => x.IsDead()).Count() == count;
    }

    public bool IsSomeoneDead()
    {
        return characters.Any(x => x.IsDead());
    }

    public List<Character> GetCharacters()
    {
         // Returns the live list itself, so callers see and cause later changes.
         return characters;
    }

    public void RefreshCharacters()
    {
        //Cleanup
        foreach (Transform child in GetComponent<VerticalLayoutGroup>().transform)
        {
            // Destroy is deferred to the end of the frame, so old panels remain until then;
            // windows under the parent are not touched here.
            Destroy(child.gameObject);
        }
        
        // The list is shared by reference with the rotator.
        characters = ManagerBase<CharactersRotator>.Instance.Characters;
        characterWindows = new List<CharacterWindow>();
        foreach(Character character in characters)
        {
            SetupCharacter(character);
        }
    }

    public bool IsInGroup(string groupName)
    {
        // Unlike TryGetCharactersByGroup, Enum.Parse is not guarded here, so an unknown group name
        // throws; only living members count.
        CharacterGroupType groupNameEnum = (CharacterGroupType)Enum.Parse(typeof(CharacterGroupType), groupName, ignoreCase: true);
        return characters.Any(x => !x.IsDead() && x.GroupTypes.Contains(groupNameEnum));
    }

    public bool IsLeader(string charId)
    {
        // The leader is slot 0, matched by name case-insensitively and required to be alive.
        return characters[0].CharacterName.ToLower() == charId.ToLower()
            && !characters[0].IsDead();
    }

    public bool HasQuestProgress(string charId, int level)
    {
        var character = GetCharacter(charId);
        return character != null && Convert.ToInt32(character.QuestProgress.Value) >= level;
    }

    public void AddPerk(string charId, string perkName)
    {
        // Both failure paths only log, leaving the character unchanged.
        Perk perk = AvailablePerks.FirstOrDefault(x => x.Name == perkName);
        if (perk != null)
        {
            Character character = GetCharacter(charId);
            if (character != null)
            {
                character.AddPerk(perk);
                // Refreshes the window so the new perk shows at once.
                GetCharacterWindow(character).RefreshPerksAndBuffs();
            }
            else
            {
                Debug.Log("AddPerk could not find the character " + charId);
            }
        }
        else
        {
            Debug.Log("AddPerk could not find perk " + perkName);
        }
    }

    public void ReplaceDeadCharacter(string newCharId)
    {
        // Replaces the first dead character in list order; the newcomer comes from the rotator's
        // available pool by case-insensitive name.
        var deadCharacter = characters.FirstOrDefault(x => x.IsDead());
        var replaceWith = ManagerBase<CharactersRotator>
            .Instance
            .AvailableCharacters
            .FirstOrDefault(x => x.CharacterName.ToLower() == newCharId.ToLower());

        if (deadCharacter != null && replaceWith != null)
        {
            // The dead character's window and panel are destroyed before the new ones are built.
            var deadCharacterWindow = characterWindows.First(x => x.Character == deadCharacter);
            Destroy(deadCharacterWindow.gameObject);
            characterWindows.Remove(deadCharacterWindow);

            // Only the first panel bound to the dead character is removed.
            var characterPanels = transform.GetComponentsInChildren<ICharacterPanelController>();

            foreach (var panel in characterPanels)
            {
                if (panel.Character == deadCharacter)
                {
                    Destroy(panel.GameObject);
                    break;
                }
            }
            
            // UPDATE CHARACTER IN THE CHARACTERS ROTATOR
            Statics.CharactersRotation[Statics.CharactersRotation.IndexOf(deadCharacter)] = replaceWith;

            // SET UP NEW CHARACTER
            SetupCharacter(replaceWith);

            // Records the old name so InTeam keeps treating it as part of the team.
            replacedCharacters.Add(deadCharacter.CharacterName);
        }
    }

    public void StartRandomTalkEvent(string charId)
    {
        Character character = GetCharacter(charId);

        if (character != null && !character.IsDead())
        {
            // Enqueues one of the character's talk events for immediate run, with a default when
            // none qualifies.
            ManagerBase<BoRegionBasedEventQueueEx>.Instance.EnqueueToExecuteNowFromListWithConditionCheck(character.TalkEvents, character.DefaultTalkEvent);
        }
        else
        {
            Debug.Log("[CharactersContainer] StartRandomTalkEvent could not find character or it's dead!");
        }
    }

    public bool IsItemEquipped(string itemId)
    {
        // True when any inventory of any window holds at least one slot with this id.
        return characterWindows
        .Any(x => x
            .Inventories
            .Any(y => y.InventoryContains(itemId).Count > 0));
    }
    
    public void DropItem(string itemId)
    {
        // Takes the first inventory holding the item and removes one unit from its first matching
        // slot.
        Inventory inventory = characterWindows.SelectMany(x => x.Inventories).FirstOrDefault(x => x.InventoryContains(itemId).Count > 0);

        if (inventory != null)
        {
            var indexes = inventory.InventoryContains(itemId);

            if (!inventory.RemoveItem(indexes.First(), 1))
            {
                Debug.Log("[DropItem] Command could not remove item for some reason.");
            }
        }
    }

    public CharacterWindow GetActiveCharacterWindow()
    {
        return characterWindows.FirstOrDefault(x => x.IsActive);
    }

    public CharacterWindow GetCharacterWindow(Character character)
    {
        return characterWindows.FirstOrDefault(x => x.Character == character);
    }

    public void CloseAllCharacterWindows()
    {
        characterWindows.ForEach(x => x.Hide());
    }

    public void OpenInventory(string charId)
    {
        Character character = GetCharacter(charId);

        if (character != null)
        {
            ToggleCharacterWindow(character);
        }
    }

    public void OnMMEvent(CharacterEvent eventType)
    {
        switch (eventType.CharacterEventType)
        {
            case CharacterEventType.CharacterDied:
            {
                // First throws if the dead character has no window.
                var characterWindow = characterWindows.First(x => x.Character == eventType.Character);

                foreach (var inventoryDisplay in characterWindow.InventoryDisplays)
                {
                    // Only the first slot of each inventory display is checked and unequipped.
                    InventorySlot inventorySlot = inventoryDisplay.SlotContainer.First().GetComponent<InventorySlot>();
                    if (inventorySlot.Equippable()) inventorySlot.UnEquip();
                }
            }
            break;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        RefreshCharacters();        
    }

    protected virtual void OnEnable()
    {
        // Paired with OnDisable so a disabled container does not receive character events.
        this.MMEventStartListening<CharacterEvent>();
    }

    protected virtual void OnDisable()
    {
        this.MMEventStopListening<CharacterEvent>();
    }

    /// <summary>
    /// Panel goes under this object's layout and the window under the parent; both lists grow by
    /// one, keeping them in step.
    /// </summary>
    private void SetupCharacter(Character character)
    {
        var gridLayout = GetComponent<VerticalLayoutGroup>();
        var containerTransform = transform.parent;

        GameObject prefabInstance = Instantiate(CharacterUIPrefab, gridLayout.transform);
        GameObject characterWindow = Instantiate(characterWindowPrefab, containerTransform.transform);

        ICharacterPanelController characterPanelController = prefabInstance.GetComponent<ICharacterPanelController>();
        characterPanelController.Character = character;
        // Portrait clicks toggle this character's window.
        characterPanelController.OnPortraitClickEvent += ToggleCharacterWindow;

        (characterPanelController as Component).GetComponent<Image>().sprite = CharacterPanelSprites.GetRandomElement();

        var characterWindowController = characterWindow.GetComponent<CharacterWindow>();
        characterWindowController.Setup(character);
        // Closing the window also closes inventory input handling.
        characterWindowController.OnCloseAction += () => inventoryInputManager.CloseInventory();
        
        characterWindows.Add(characterWindowController);
        
        // The lambda captures the character so loyalty changes can schedule its personal quests.
        character.Loyalty.OnValueChange += (value) => OnLoyaltyChange(character, value);

        if (character.Buffs.Any()) 
        {
            foreach (var buff in character.Buffs)
            {
                // Re-announces buffs the character already had so the new UI shows them.
                character.OnBuffRegister.Invoke(buff);            
            }
        }        
    }

    private void ToggleCharacterWindow(Character character)
    {
        // Dead characters' windows cannot be opened or toggled.
        if (character.IsDead())
        {
            return;
        }

        // Windows are exclusive: the chosen one toggles, all others hide.
        foreach (var characterWindow in characterWindows)
        {
            if (characterWindow.Character == character)
            {
                if (characterWindow.IsActive)
                {
                    characterWindow.OnClose();
                }
                else
                {
                    characterWindow.Show();

                    // Inventory input opens only during a camp cutscene.
                    if (ManagerBase<CutscenesManager>.Instance.IsInCampCutscene())
                    {
                        inventoryInputManager.OpenInventory();
                    }
                }
            }
            else
            {
                characterWindow.Hide();
            }
        }
    }

    private Character GetCharacter(string charId)
    {
        Character character = null;
        // Same id rules as in ModifyStat: slot aliases index by position, other ids match names
        // case-insensitively, and null means no match.
        switch (charId)
        {
            case "char1":
            case "{char1}":
                character = characters[0];
                break;

            case "char2":
            case "{char2}":
                character = characters[1];
                break;

            case "char3":
            case "{char3}":
                character = characters[2];
                break;

            default:
                character =  characters.FirstOrDefault(x => x.CharacterName.ToLower() == charId.ToLower());
                break;
        }

        return character;
    }

    private void CheckLose()
    {
        if (AreAllCharactersDead())
        {
            // Calls the lose screen with no argument.
            ManagerBase<BoWindow>.Instance.Lose(null);
        }
    }

    private bool TryGetCharactersByGroup(string groupName, List<Character> groupCharacters)
    {
        try
        {
            // Returns false only when parsing throws, such as for an unknown or null name; a valid
            // group with no members still returns true.
            CharacterGroupType group = (CharacterGroupType)Enum.Parse(typeof(CharacterGroupType), groupName, ignoreCase: true);
            var groupMembers = this.characters.Where(x => x.GroupTypes.Contains(group)).ToList();
            if (groupMembers.Count > 0)
            {
                groupCharacters.AddRange(groupMembers);
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void OnLoyaltyChange(Character character, ASomeValue value)
    {
        // Fires once per character, when loyalty first reaches 50 or more.
        if (value.Value >= 50 && !character.PersonalQuestTriggered)
        {
            int questIndex = 0;
            // Turn offsets per quest in order; quests beyond the fourth reuse the last. Example:
            // at event count 12, quests are conditioned on turns 17, 32, 32, 17, and any fifth on
            // 17.
            var questTurnOffsets = new List<int> { 5, 20, 20, 5 };
            var baseTurn = Statics.EventsExecuted;

            foreach (var eventKey in character.QuestEvents)
            {
                var offsetIndex = questIndex >= questTurnOffsets.Count ? questTurnOffsets.Count-1 : questIndex;
                // Builds a condition string such as "isAfterTurn 17".
                var condition = new List<string> { String.Concat("isAfterTurn ", baseTurn + questTurnOffsets[offsetIndex]) };
                ManagerBase<BoRegionBasedEventQueueEx>.Instance.AddToPriorityEvents(eventKey, condition, true);
                questIndex++;
            }

            character.PersonalQuestTriggered = true;
        }
    }

    /// <summary>
    /// Every matching modifier of every perk is applied in turn; the stat name match ignores case
    /// and the source is not consulted.
    /// </summary>
    private float ApplyPerkMods(CharacterWindow characterWindow, string statName, float value, StatModifierSource source)
    {
        foreach (var perk in characterWindow.Character.Perks)
        {
            foreach (var statModifier in perk.StatModifiers)
            {
                if (statModifier.StatName.ToLower() == statName.ToLower())
                {
                    value = statModifier.Apply(value);
                }
            }
        }

        return value;
    }

    private float ApplyItemMods(CharacterWindow characterWindow, string statName, float value, StatModifierSource source)
    {
        // Gathers effects from every non-empty slot of the window's inventories; each item is cast
        // to BoItem.
        var effects = characterWindow
                .Inventories
                .SelectMany(x => x.Content)
                .Where(x => x != null)
                .Select(x => (BoItem)x)
                .ToList()
                .Select(x => x.Effects)
                .SelectMany(x => x)
                .ToList();

        switch (source)
        {
            case StatModifierSource.Combat:
            {
                // Combat effects apply only to "health", matched exactly after alias mapping.
                if (statName == "health")
                {
                    var globalMultiplierEffects = effects
                        .Where(x => x.Type == BoItemEffectType.CombatDamage);

                    foreach (var multiplierEffect in globalMultiplierEffects)
                    {
                        value = multiplierEffect.StatModifier.Apply(value);
                    }
                }            
            }
            break;

            case StatModifierSource.Event:
            {
                // Event changes apply every StatModifier effect whatever the stat name.
                var globalMultiplierEffects = effects
                    .Where(x => x.Type == BoItemEffectType.StatModifier);

                foreach (var multiplierEffect in globalMultiplierEffects)
                {
                    value = multiplierEffect.StatModifier.Apply(value);
                }
            }
            break;

            case StatModifierSource.Travel:
            {
                // Travel changes apply TravelCost effects; any other source leaves value
                // unchanged.
                var globalMultiplierEffects = effects
                    .Where(x => x.Type == BoItemEffectType.TravelCost);

                foreach (var multiplierEffect in globalMultiplierEffects)
                {
                    value = multiplierEffect.StatModifier.Apply(value);
                }
            }
            break;
        }

        return value;
    }

    private float ApplyDifficulty(float value)
    {
        float multiplier = 1f;

        // Easy softens losses (×0.7) and boosts gains (×1.15), Hard does the reverse, and other
        // levels keep ×1; zero stays zero.
        switch (Statics.SettingsState.DifficultyLevel)
        {
            case DifficultyLevel.Easy:
            {
                multiplier = value < 0 ? 0.7f : 1.15f;
            }
            break; 

            case DifficultyLevel.Hard:
            {
                multiplier = value < 0 ? 1.15f : 0.7f;
            }
            break;
        }

        return value * multiplier;
    }   

    private void PlayStatChangeAudioClip(float value)
    {
        // Zero plays nothing; PlayUnique is used for both sounds.
        if (statDecreaseClip != null && statIncreaseClip != null)
        {
            if (value < 0)
            {
                ManagerBase<AudioManager>.Instance.PlayUnique(statDecreaseClip);
            }
            else if (value > 0)
            {
                ManagerBase<AudioManager>.Instance.PlayUnique(statIncreaseClip);
            }
        }
    }
}
