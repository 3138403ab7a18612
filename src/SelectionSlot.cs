/*
 * One slot on the character select screen. It shows its Character's sprite and animator
 * controller, tinted white when the character is enabled or grey (0.37) when not; Hide and Show
 * change only alpha and keep that tint. Start unlocks a character named in the saved unlocked list
 * by setting Enabled on the Character itself. Clicks go to the OnSlotClick callback with this
 * slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectionSlot : MonoBehaviour
{
    public Character Character;
    public Action<SelectionSlot> OnSlotClick;
    [SerializeField] Image characterImage;

    /// <summary>
    /// Tint from InitColor with alpha 1; Hide and Show reuse its RGB.
    /// </summary>
    private Color myColor;
    private GeneralGameProperties generalGameProperties;

    public void Hide()
    {
        characterImage.color = new Color(myColor.r, myColor.g, myColor.b, 0);
    }

    public void Show()
    {
        characterImage.color = new Color(myColor.r, myColor.g, myColor.b, 1);
    }

    public void SetCharacter(Character character)
    {
        this.Character = character;
        this.characterImage.sprite = character.SelectSprite;
        GetComponent<Animator>().runtimeAnimatorController = this.Character.SelectionAnimationController;
        InitColor();
        this.characterImage.color = myColor;
    }

    public void OnClick()
    {
        this.OnSlotClick?.Invoke(this);
    }
    private void Awake()
    {
        if (this.Character != null)
        {
            GetComponent<Animator>().runtimeAnimatorController = this.Character.SelectionAnimationController;
        }
    }

    void Start()
    {
        if (this.Character != null)
        {
            // Unlock first, because InitColor reads Enabled, which this call may just have set to
            // true.
            this.UnlockCharacter(this.Character);
            this.InitColor();
        }
    }

    private void UnlockCharacter(Character character)
    {
        // Loaded once and cached for later calls.
        if(generalGameProperties == null)
        {
            generalGameProperties = BoSaveLoadManager.Instance.LoadGeneralGameProperties();
        }

        if (!character.Enabled && generalGameProperties.UnlockedCharacters != null && generalGameProperties.UnlockedCharacters.Contains(character.CharacterName))
        {
            character.Enabled = true;
        }
        
        if(character.Enabled)
        {
            // Keeps the current alpha, so a hidden slot stays hidden while its tint changes.
            this.characterImage.color = new Color(1f, 1f, 1f, this.characterImage.color.a);
        }
        else
        {
            this.characterImage.color = new Color(0.37f, 0.37f, 0.37f, this.characterImage.color.a);
        }
    }

    private void InitColor()
    {
        if (this.Character.Enabled)
        {
            myColor = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            myColor = new Color(0.37f, 0.37f, 0.37f, 1f);
        }
    }
}
