/*
 * Builds, in one Load call, every in-memory asset that the scene builders read from these static
 * fields, so Load must run before any scene is built. Load works in dependency order. The blank
 * sprite and clip come first because groups and heroes reuse them. The audio groups come before
 * the heroes, whose select-screen clips take group 0. The perks also come before the heroes, which
 * receive them by index. The region rules JSON is read before the regions, and each region looks
 * up its own entry by name. Each private helper creates a named ScriptableObject through Asset and
 * fills it. Hero also builds five triggered dialogs for its character.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The assets the scenes reference (the project's asset files): made fresh by Load. The story,
/// translations and region rules are read from src/Resources, copied next to the host.
/// </summary>
public static class GameAssets
{
    /// <summary>
    /// Null until Load runs. Each call to Load assigns new lists and objects, so any reference
    /// taken earlier still points at the previous ones.
    /// </summary>
    public static List<Character> Characters;
    public static List<Perk> Perks;
    public static List<BoItem> Items;
    public static List<Region> Regions;
    public static List<Ending> Endings;
    public static List<AudioPlayGroup> AudioPlayGroups;
    public static List<ScriptedDialog> Dialogs;
    public static TextAsset Story;
    public static TextAsset Translations;
    public static Sprite BlankSprite;
    public static AudioClip BlankClip;

    /// <summary>
    /// Makes a bare sprite that carries only a name. Two calls with the same name give two separate
    /// objects.
    /// </summary>
    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    public static void Load()
    {
        BlankSprite = Sprite("blank");
        BlankClip = Clip("blank");
        Story = Resources.Load<TextAsset>("story");
        Translations = Resources.Load<TextAsset>("translations");

        // Order matters here: index 0 is the sample group, which every hero's select-screen clips
        // use, and index 1 is the ambient group.
        AudioPlayGroups = new List<AudioPlayGroup> { Group("sample", AudioPlayGroupType.UniqueSample), Group("ambient", AudioPlayGroupType.Ambient) };

        // Perks[0] goes to sara and Perks[1] to bob in the Hero calls below, so reordering this
        // list changes which hero gets which perk.
        Perks = new List<Perk>
        {
            Perk("perk_tough", "health", DeltaInfluence.Multiplier, 0.5f),
            Perk("perk_glutton", "satiety", DeltaInfluence.Addition, -1f),
        };

        Items = new List<BoItem>
        {
            Item("crowbar", BoItemEffectType.CombatDamage, "health", DeltaInfluence.Multiplier, 0.5f),
            Item("medkit", BoItemEffectType.StatModifier, "health", DeltaInfluence.Multiplier, 0.5f),
        };

        Characters = new List<Character>
        {
            Hero("sara", CharacterGroupType.Survivalist, Perks[0]),
            Hero("bob", CharacterGroupType.Idealist, Perks[1]),
            Hero("mike", CharacterGroupType.Loner),
            Hero("ann", CharacterGroupType.Loner),
            Hero("lucy", CharacterGroupType.Loner),
        };
        // The indices follow the list above: 3 is ann, who cannot be a leader, and 4 is lucy, who
        // is disabled. Reordering the list moves these flags to other heroes.
        Characters[3].CannotBeALeader = true;
        Characters[4].Enabled = false;

        Dialogs = new List<ScriptedDialog>
        {
            Dialog("talk_random", DialogType.Random, "sara", "dialog_sara_bob_1", "bob", "dialog_sara_bob_2"),
        };
        // This is set after construction because Dialog takes only speaker and key pairs. The
        // names are the same as the two entries' speakers.
        Dialogs[0].RequiredCharacters = new List<string> { "sara", "bob" };

        // The "regions" text is parsed as a JSON object keyed by region name. Region indexes it
        // with its own name, so a missing "city" or "forest" key throws KeyNotFoundException
        // there.
        var rules = JsonConvert.DeserializeObject<Dictionary<string, RegionProperties>>(Resources.Load<TextAsset>("regions").text);
        Regions = new List<Region> { Region("city", BoEventRegion.Region_1, rules), Region("forest", BoEventRegion.Region_2, rules) };

        // Ending prefabs are instantiated by the win scene, so they live in a kept, inactive holder.
        var holder = Kit.Obj("endingPrefabs", null, false);
        Object.DontDestroyOnLoad(holder);
        Endings = new List<Ending>
        {
            Ending("ending_default", 0, true, holder.transform),
            Ending("ending_forest", 1, false, holder.transform),
        };
        Kit.Activate();
    }

    /// <summary>
    /// Creates an instance of T and names it. Every ScriptableObject asset below is made through
    /// this method.
    /// </summary>
    private static T Asset<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    private static AudioPlayGroup Group(string name, AudioPlayGroupType type)
    {
        var group = Asset<AudioPlayGroup>(name);
        group.AudioClips = new List<AudioClip> { BlankClip };
        group.AudioPlayGroupType = type;
        return group;
    }

    private static StatModifier Modifier(string stat, DeltaInfluence influence, float value)
    {
        return new StatModifier { StatName = stat, DeltaInfluence = influence, Value = value };
    }

    private static Perk Perk(string name, string stat, DeltaInfluence influence, float value)
    {
        var perk = Asset<Perk>(name);
        perk.Name = name;
        perk.StatModifiers.Add(Modifier(stat, influence, value));
        return perk;
    }

    private static BoItem Item(string id, BoItemEffectType type, string stat, DeltaInfluence influence, float value)
    {
        var item = Asset<BoItem>(id);
        item.ItemID = id;
        item.ItemName = "item_" + id;
        item.Icon = Sprite(id);
        item.Effects.Add(new BoItemEffect { Type = type, StatModifier = Modifier(stat, influence, value) });
        return item;
    }

    private static ScriptedDialog Dialog(string name, DialogType type, params string[] speakerAndKey)
    {
        var dialog = Asset<ScriptedDialog>(name);
        dialog.Name = name;
        dialog.DialogType = type;
        // Reads the params as speaker and key pairs, so the count must be even. For example,
        // ("sara", "k1", "bob", "k2") gives two entries; with an odd count, the last i + 1 is out
        // of range.
        for (int i = 0; i < speakerAndKey.Length; i += 2)
        {
            dialog.Entries.Add(new DialogEntry { CharacterName = speakerAndKey[i], TextKey = speakerAndKey[i + 1] });
        }
        return dialog;
    }

    private static Character Hero(string name, CharacterGroupType group, params Perk[] perks)
    {
        var character = Asset<Character>(name);
        character.CharacterName = name;
        character.CharacterBioKey = "bio_" + name;
        character.SelectBio = "select_bio_" + name;
        character.ChoicePortrait = Sprite(name + "_portrait");
        character.SelectSprite = Sprite(name + "_select");
        character.OnHitSound = BlankClip;
        // Every hero starts with the same values. The four survival stats use the one-argument
        // SimpleValue form with 100, while loyalty and quest progress use the two-argument form
        // with 0 and 100.
        character.Health = new SimpleValue(100);
        character.Stamina = new SimpleValue(100);
        character.Satiety = new SimpleValue(100);
        character.Morale = new SimpleValue(100);
        character.Loyalty = new SimpleValue(0, 100);
        character.QuestProgress = new SimpleValue(0, 100);
        character.Perks = perks.ToList();
        character.GroupTypes = new List<CharacterGroupType> { group };
        // Only bob gets a quest event and a talk event. Every other hero gets empty lists, not
        // null.
        character.QuestEvents = name == "bob" ? new List<string> { "quest_bob" } : new List<string>();
        character.TalkEvents = name == "bob" ? new List<string> { "talk_bob" } : new List<string>();
        character.DefaultTalkEvent = "talk_default";
        character.HealthDeathEvent = "death_health";
        character.StaminaDeathEvent = "death_stamina";
        character.SatietyDeathEvent = "death_satiety";
        character.MoraleDeathEvent = "death_morale";
        // Each hero gets five one-entry triggered dialogs named after it. For example,
        // "sara_low_health" has speaker sara and key "low_health".
        character.LowHealthDialogs = Dialog(name + "_low_health", DialogType.Triggered, name, "low_health");
        character.LowStaminaDialogs = Dialog(name + "_low_stamina", DialogType.Triggered, name, "low_stamina");
        character.LowSatietyDialogs = Dialog(name + "_low_satiety", DialogType.Triggered, name, "low_satiety");
        character.LowMoraleDialogs = Dialog(name + "_low_morale", DialogType.Triggered, name, "low_morale");
        character.OnHitDialogs = Dialog(name + "_hit", DialogType.Triggered, name, "on_hit");
        // Depends on AudioPlayGroups already being filled, which Load does before it creates the
        // characters.
        character.OnSelectScreenClips = AudioPlayGroups[0];
        return character;
    }

    private static Region Region(string name, BoEventRegion regionOfEvents, Dictionary<string, RegionProperties> rules)
    {
        var region = Asset<Region>(name);
        region.RegionOfEvents = regionOfEvents;
        region.RegionProperties = rules[name];
        return region;
    }

    private static Ending Ending(string key, int priority, bool isDefault, Transform holder)
    {
        var ending = Asset<Ending>(key);
        ending.LocalizationKey = key;
        ending.Priority = priority;
        ending.IsDefault = isDefault;
        ending.Conditions = new List<string>();
        // Each ending's prefab is created under the shared holder and gets a child image named
        // "image".
        ending.EndingPrefab = Kit.Obj(key, holder);
        Kit.Image("image", ending.EndingPrefab.transform);
        return ending;
    }
}
