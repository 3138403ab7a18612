/*
 * Holds one party member's data and runtime state: four vital stats, two simple properties, buffs,
 * perks and event hooks. Stat changes go through ModifyStat, which maps an alias, applies the
 * change, then either registers a death when any vital stat is zero or has the character remark on
 * a low value. Buffs are keyed by stat name, so registering one replaces any buff already on that
 * stat. A death clears every buff, zeroes all vital stats, raises a CharacterDied event and may
 * queue the matching death event to run next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class Character : ScriptableObject
{
    public string CharacterName;
    public string CharacterBioKey;

    public AnimatorOverrideController IdleAnimation;
    public AnimatorOverrideController SelectionAnimationController;
    public GameObject IntroPrefab;
    public GameObject TravelPrefab;
    public Sprite ChoicePortrait;
    public Sprite SelectSprite;
    public AudioClip OnHitSound;

    public SimpleValue Health = new SimpleValue(100);
    public SimpleValue Stamina = new SimpleValue(100);
    public SimpleValue Satiety = new SimpleValue(100);
    public SimpleValue Morale = new SimpleValue(100);
    public SimpleValue Loyalty = new SimpleValue(0, 100);
    public SimpleValue QuestProgress = new SimpleValue(0, 100);
    public List<string> QuestEvents = new List<string>();
    public List<string> TalkEvents = new List<string>();
    public List<BuffBase> Buffs = new List<BuffBase>();
    public List<Perk> Perks = new List<Perk>();
    public List<CharacterGroupType> GroupTypes = new List<CharacterGroupType>();
    /// <summary>
    /// ModifyStat triggers a low-stat remark when the changed stat ends at or below this value
    /// while the character is still alive.
    /// </summary>
    public float LowStatTreshold = 10.0f;

    [TextArea]
    public string SelectBio;
    public bool Enabled = true;
    /// <summary>
    /// CharacterName doubles as the localization key for the displayed name.
    /// </summary>
    public string LocalizedCharacterName { get { return ManagerBase<LocalizationManager>.Instance.GetLocalizedString(CharacterName); } }
    public string LocalizedCharacterBio { get { return ManagerBase<LocalizationManager>.Instance.GetLocalizedString(CharacterBioKey); } }

    public string LocalizedQuestDescription
    {
        get
        {
            // The key joins the lowercase name and current progress, e.g. a name "Scout" with
            // progress printing as 2 gives quest_desc_scout_2.
            return ManagerBase<LocalizationManager>.Instance.GetLocalizedString(string.Format("quest_desc_{0}_{1}", CharacterName.ToLower(), QuestProgress.Value.ToString()));
        }
    }

    public string LocalizedSelectBioWithGroups
    {
        get
        {
            // SelectBio is used as a localization key, and the colored group tags follow it after
            // the leading space GetRichCharacterGroupsString adds.
            return string.Concat(ManagerBase<LocalizationManager>.Instance.GetLocalizedString(SelectBio), GetRichCharacterGroupsString());
        }
    }

    public string LocalizedRichCharacterGroups {
        get
        {
            return GetRichCharacterGroupsString();
        }
    }

    public string DefaultTalkEvent;

    /// <summary>
    /// Plain delegates that RegisterBuff and UnregisterBuff invoke without a null check, so both
    /// must be assigned before any buff is added or removed.
    /// </summary>
    public Action<BuffBase> OnBuffRegister;
    public Action<BuffBase> OnBuffUnregister;

    /// <summary>
    /// Say and CommentOnLowStat invoke OnSay directly, so it needs a subscriber; only OnDeath is
    /// null-checked before use.
    /// </summary>
    public event Action<string> OnSay;
    public event Action<string> OnHit;
    public event Action<string> OnDeath;

    /// <summary>
    /// RegisterDeath picks one of these from the death reason and queues it to run next; Kill
    /// passes no reason, so none is used then.
    /// </summary>
    public string HealthDeathEvent;
    public string StaminaDeathEvent;
    public string SatietyDeathEvent;
    public string MoraleDeathEvent;

    public ScriptedDialog LowHealthDialogs;
    public ScriptedDialog LowStaminaDialogs;
    public ScriptedDialog LowSatietyDialogs;
    public ScriptedDialog LowMoraleDialogs;
    public ScriptedDialog OnHitDialogs;
    public AudioPlayGroup OnSelectScreenClips;

    public bool CannotBeALeader;
    [HideInInspector]
    public bool PersonalQuestTriggered;
    public string DeathReason;

    public void ModifyStat(string statName, float value)
    {
        // Dead characters ignore further changes, so a death is registered only once.
        if (IsDead())
        {
            return;
        }

        // An alias such as "hp" is mapped first, so the death and low-stat switches below match it.
        statName = StatAliasMapper.Map(statName);
        GetStat(statName).Value += value;

        // Any vital stat at zero counts as death, not only the one changed here; the reason still
        // records the changed stat.
        if (IsDead())
        {
            DeathReason = statName;
            RegisterDeath(DeathReason);
        }
        else if (GetStat(statName).Value <= LowStatTreshold)
        {
            // Example: with the default threshold of 10, stamina going from 15 to 8 sends a random
            // low-stamina line through OnSay.
            CommentOnLowStat(statName);
        }
    }

    public void Kill(string statName)
    {
        if (IsDead())
        {
            return;
        }

        // Subtracting the current value plus one, e.g. 30 - 31, pushes the stat one step below
        // zero.
        GetStat(statName).Value -= GetStat(statName).Value + 1.0f;

        // An empty reason matches no death event and false keeps the queue untouched, but buffs
        // are still cleared and all vitals zeroed.
        RegisterDeath(String.Empty, false);
    }

    public void ChangeSimpleProperty(string propertyName, float value)
    {
        if (IsDead())
        {
            return;
        }

        // Loyalty and quest progress changes skip the death and low-stat checks that ModifyStat
        // applies.
        GetSimpleProperty(propertyName).Value += value;
    }

    public void RegisterBuff(BuffBase buff)
    {
        if (IsDead())
        {
            return;
        }

        // Buffs are matched by stat name as given, so a new health buff replaces the current one
        // rather than stacking, while an alias and its full name do not match.
        BuffBase existingBuff = Buffs.FirstOrDefault(x => x.GetStatName() == buff.GetStatName());
        if (existingBuff != null)
        {
            UnregisterBuff(existingBuff);
        }

        Buffs.Add(buff);

        OnBuffRegister(buff);

        // The sound plays for every registration, replacements included.
        ManagerBase<AudioManager>.Instance.PlayUnique(ManagerBase<CharactersContainer>.Instance.BuffRegisteredClip);
    }

    public void UnregisterBuff(BuffBase buff)
    {
        // A buff that is not in the list still fires OnBuffUnregister.
        Buffs.Remove(buff);
        OnBuffUnregister(buff);
    }

    public bool IsDead()
    {
        // Only the four vital stats are checked, each for exactly zero; Loyalty and QuestProgress
        // never cause death.
        return Health.Value == 0.0f || Satiety.Value == 0.0f || Stamina.Value == 0.0f || Morale.Value == 0.0f;
    }

    public void Say(string text)
    {
        OnSay(text);
    }

    public void Hit(string text)
    {
        OnHit(text);
    }

    public void AddPerk(Perk perk)
    {
        // Perks are not checked for duplicates, and the toast step is skipped when no ToastManager
        // instance exists.
        Perks.Add(perk);

        if (ManagerBase<ToastManager>.Instance != null)
        {
            string template = ManagerBase<LocalizationManager>.Instance.GetLocalizedString("new_perk");
            // The localized template takes the uppercase name as its first placeholder.
            string message = string.Format(template, LocalizedCharacterName.ToUpper());

            ManagerBase<ToastManager>.Instance.Show(message, "unlocked", ManagerBase<CharactersContainer>.Instance.PerkUnlockedClip);
        }
    }

    public ASomeValue GetStat(string statName)
    {
        // Aliases and full names both resolve here; an unknown name throws instead of returning
        // null.
        switch (StatAliasMapper.Map(statName))
        {
            case CharacterConsts.Health:
                return Health;

            case CharacterConsts.Stamina:
                return Stamina;

            case CharacterConsts.Satiety:
                return Satiety;

            case CharacterConsts.Morale:
                return Morale;

            default:
                throw new Exception("No stat with alias: " + statName);
        }
    }

    public ASomeValue GetSimpleProperty(string propertyName)
    {
        // Lowering the input lets "QuestProgress" match "questprogress"; aliases are not mapped
        // here.
        switch (propertyName.ToLower())
        {
            case CharacterConsts.Loyalty:
                return Loyalty;

            case CharacterConsts.QuestProgress:
                return QuestProgress;

            default:
                throw new Exception("Unknown simple property of name " + propertyName);
        }
    }

    /// <summary>
    /// Same order as GetStatNameIterator, so the two can be walked in step.
    /// </summary>
    public IEnumerator<ASomeValue> GetStatIterator()
    {
        yield return Health;
        yield return Satiety;
        yield return Stamina;
        yield return Morale;
    }

    public static IEnumerator<string> GetStatNameIterator()
    {
        yield return CharacterConsts.Health;
        yield return CharacterConsts.Satiety;
        yield return CharacterConsts.Stamina;
        yield return CharacterConsts.Morale;
    }

    /// <summary>
    /// Perks are reduced to their names; the other fields are assigned straight from this
    /// character.
    /// </summary>
    public SerializableCharacter GetSerializableCharacter()
    {
        return new SerializableCharacter
        {
            CharacterName = CharacterName,
            Health = Health,
            Stamina = Stamina,
            Satiety = Satiety,
            Morale = Morale,
            Loyalty = Loyalty,
            QuestProgress = QuestProgress,
            Buffs = Buffs,
            PerkNames = Perks.Select(x => x.Name).ToList(),
            PersonalQuestTriggered = PersonalQuestTriggered,
            DeathReason = DeathReason,
        };
    }

    private void RegisterDeath(string reason, bool enqueueEvent = true)
    {
        // Listeners run first, while stats and buffs still hold their values.
        if (this.OnDeath != null)
        {
            this.OnDeath(reason);
        }

        string deathEvent = null;
        // Kill's empty reason matches no case, leaving deathEvent null.
        switch (reason)
        {
            case CharacterConsts.Health:
                deathEvent = HealthDeathEvent;
                break;
            case CharacterConsts.Satiety:
                deathEvent = SatietyDeathEvent;
                break;
            case CharacterConsts.Stamina:
                deathEvent = StaminaDeathEvent;
                break;
            case CharacterConsts.Morale:
                deathEvent = MoraleDeathEvent;
                break;
        }

        // ToList takes a copy because UnregisterBuff removes from Buffs during the loop.
        foreach (var buff in Buffs.ToList())
        {
            UnregisterBuff(buff);
        }

        // Zeroing all four keeps IsDead true whichever stat caused the death.
        Health.Value = Satiety.Value = Stamina.Value = Morale.Value = 0;

        CharacterEvent.Trigger(CharacterEventType.CharacterDied, this, reason);

        if (enqueueEvent)
        {
            ManagerBase<BoRegionBasedEventQueueEx>.Instance.EnqueueToExecuteNext(deathEvent);
        }
    }

    /// <summary>
    /// Matches the exact constant names, unlike GetStat; ModifyStat maps an alias before it calls
    /// this.
    /// </summary>
    private void CommentOnLowStat(string statName)
    {
        ScriptedDialog dialog = null;
        switch(statName)
        {
            case CharacterConsts.Health:
                dialog = LowHealthDialogs;
                break;
            case CharacterConsts.Stamina:
                dialog = LowStaminaDialogs;
                break;
            case CharacterConsts.Satiety:
                dialog = LowSatietyDialogs;
                break;
            case CharacterConsts.Morale:
                dialog = LowMoraleDialogs;
                break;
        }

        // A missing dialog set, or a name matching no case, gives no remark.
        if (dialog != null)
        {
            DialogEntry entry = dialog.Entries.GetRandomElement();
            OnSay(entry.LocalizedText);
        }
    }

    private string GetRichCharacterGroupsString()
    {
        // The leading space separates the tags from the bio they are appended to.
        StringBuilder builder = new StringBuilder(" ");
        foreach (var groupType in GroupTypes)
        {
            // Example: Loner adds its localized name in brackets inside its color tag plus a
            // trailing space; types outside the three cases add nothing.
            string groupName = ManagerBase<LocalizationManager>.Instance.GetLocalizedString("characterGroup_" + groupType.ToString());
            switch (groupType)
            {
                case CharacterGroupType.Idealist:
                    builder.Append("<color=#0d6831>[");
                    builder.Append(groupName);
                    builder.Append("]</color> ");
                    break;

                case CharacterGroupType.Loner:
                    builder.Append("<color=#3d1d96>[");
                    builder.Append(groupName);
                    builder.Append("]</color> ");
                    break;

                case CharacterGroupType.Survivalist:
                    builder.Append("<color=#813536>[");
                    builder.Append(groupName);
                    builder.Append("]</color> ");
                    break;
                default:
                    break;
            }
        }
        return builder.ToString();
    }
}
