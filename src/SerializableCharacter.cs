using System;
using System.Collections.Generic;

/// <summary>
/// A party member's state in the save; perks are kept by name.
/// </summary>
[Serializable]
public class SerializableCharacter
{
    public string CharacterName;
    public SimpleValue Health;
    public SimpleValue Stamina;
    public SimpleValue Satiety;
    public SimpleValue Morale;
    public SimpleValue Loyalty;
    public SimpleValue QuestProgress;
    public List<BuffBase> Buffs;
    public List<string> PerkNames;
    public bool PersonalQuestTriggered;
    public string DeathReason;
}
