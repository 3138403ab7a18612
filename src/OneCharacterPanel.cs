using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one party member: the name, the four stats, the buffs, each line said or cried as a
/// floating text and a mark once dead. A click on the portrait raises OnPortraitClickEvent.
/// </summary>
public class OneCharacterPanel : MonoBehaviour, ICharacterPanelController
{
    [SerializeField] private Text characterName;
    [SerializeField] private Text health;
    [SerializeField] private Text satiety;
    [SerializeField] private Text stamina;
    [SerializeField] private Text morale;
    [SerializeField] private Text buffs;
    [SerializeField] private Text floatingText;
    [SerializeField] private GameObject deadMark;
    [SerializeField] private Button portraitButton;

    private Character character;

    public event Action<Character> OnPortraitClickEvent;

    public GameObject GameObject { get { return gameObject; } }

    /// <summary>
    /// Set once per panel: the panel listens to the character's stats (a stat at 0 is death), buffs
    /// and lines until it is destroyed.
    /// </summary>
    public Character Character
    {
        get { return character; }
        set
        {
            character = value;
            characterName.text = character.LocalizedCharacterName;
            character.OnSay += ShowLine;
            character.OnHit += ShowLine;
            character.OnBuffRegister += ShowBuffs;
            character.OnBuffUnregister += ShowBuffs;
            foreach (var stat in Stats())
            {
                stat.OnValueChange += OnStatChange;
            }
            Refresh();
        }
    }

    private void Awake()
    {
        portraitButton.onClick.AddListener(OnPortraitClick);
    }

    private void OnDestroy()
    {
        if (character != null)
        {
            character.OnSay -= ShowLine;
            character.OnHit -= ShowLine;
            character.OnBuffRegister -= ShowBuffs;
            character.OnBuffUnregister -= ShowBuffs;
            foreach (var stat in Stats())
            {
                stat.OnValueChange -= OnStatChange;
            }
        }
    }

    private ASomeValue[] Stats()
    {
        return new ASomeValue[] { character.Health, character.Satiety, character.Stamina, character.Morale };
    }

    private void OnStatChange(ASomeValue value)
    {
        Refresh();
    }

    private void Refresh()
    {
        health.text = character.Health.Value.ToString("F0");
        satiety.text = character.Satiety.Value.ToString("F0");
        stamina.text = character.Stamina.Value.ToString("F0");
        morale.text = character.Morale.Value.ToString("F0");
        deadMark.SetActive(character.IsDead());
    }

    private void ShowBuffs(BuffBase buff)
    {
        buffs.text = string.Join("\n", character.Buffs.Select(x => x.LocalizedTooltipText));
    }

    /// <summary>
    /// Each line floats over the panel until its FloatingTextController takes it away.
    /// </summary>
    private void ShowLine(string text)
    {
        Instantiate(floatingText, transform).text = text;
    }

    private void OnPortraitClick()
    {
        if (OnPortraitClickEvent != null)
        {
            OnPortraitClickEvent(character);
        }
    }
}
