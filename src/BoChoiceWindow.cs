/*
 * Drives one selectable choice button in an event dialog: it shows the choice's text, colours the
 * background and text by availability and hover state, and picks a side icon with a tooltip
 * describing what the choice needs or grants. Callers run Init once, then Set for each choice to
 * show, or SetHidden/SetEmpty to clear it. ChoiceProperties is built lazily from the current
 * choice and the rotator's characters, and Set resets it so each new choice gets fresh properties.
 * Clicks go out through the per-instance OnClick event, while hover changes go out on the static
 * OnHover event shared by every window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BoChoiceWindow : MonoBehaviour
{
    /* Private */
    [SerializeField]
    Text text = null;

    [SerializeField]
    Image bgImage = null;
    [SerializeField]
    Button button = null;
    [SerializeField]
    Image specialPortrait = null;
    [SerializeField]
    TooltipEntry specialPortraitTooltip = null;
    [SerializeField]
    CharactersRotator charactersRotator = null;

    // color definition
    [SerializeField]
    Color activeColor;
    [SerializeField]
    Color hoverColor;
    [SerializeField]
    Color notActiveColor;
    [SerializeField]
    Color activeTextColor;
    [SerializeField]
    Color hoverTextColor;
    [SerializeField]
    Color notActiveTextColor;

    [SerializeField]
    KeyCode keyToChoose;
    /// <summary>
    /// Null means the window is empty; SetColors then leaves the current colours untouched.
    /// </summary>
    BoEventElementChoice choice = null;
    bool _hover = false;
    BoChoiceProperties _choiceProperties = null;

    /* Public */
    public event Action<BoEventElementChoice> OnClick;

    /// <summary>
    /// The setter repaints right away, so any hover change shows without a separate colour call.
    /// </summary>
    bool hover
    {
        get
        {
            return _hover;
        }
        set
        {
            _hover = value;
            SetColors();
        }
    }

    /// <summary>
    /// Built on first read and cached until Set clears it; it reads charactersRotator, which Init
    /// fills in when it was not assigned in the inspector.
    /// </summary>
    public BoChoiceProperties ChoiceProperties
    {
        get
        {
            if (_choiceProperties == null)
            {
                _choiceProperties = new BoChoiceProperties(choice, charactersRotator.Characters);
            }
            return _choiceProperties;
        }
    }
    public bool IsClickable => button.interactable;
    public Image SpecialPortrait => specialPortrait;
    public static event Action<bool, BoChoiceProperties> OnHover;

    /// <summary>
    /// SetHidden deactivates the GameObject, so the window stays invisible until Set is called.
    /// </summary>
    public void Init()
    {
        button.onClick.AddListener(OnClickAction);
        SetHidden();

        if (charactersRotator == null)
        {
            charactersRotator = FindObjectOfType(typeof(CharactersRotator)) as CharactersRotator;
        }
    }
    public void SetHidden()
    {
        SetVisible(false);
        SetEmpty();
    }

    /// <summary>
    /// SetHover(false) here also raises OnHover, with null properties because choice was just
    /// cleared.
    /// </summary>
    public void SetEmpty()
    {
        choice = null;
        SetClickable(false);
        Clear();
        // default not hover
        SetHover(false);
    }

    public void Set(BoEventElementChoice choice)
    {
        this.choice = choice;
        // The cache is cleared before the ChoiceProperties reads below, so they describe the new
        // choice.
        _choiceProperties = null;
        SetVisible(true);
        SetText(choice.LocalizedText.SanitizeText());
        SetClickable(this.choice.IsAvailable());
        SetColors();

        string requiredCharacterName = ChoiceProperties.RequiredCharacter;
        List<string> requiredResources = ChoiceProperties.RequiredResources;
        List<string> rewardResources = ChoiceProperties.AddsResources;
        // This is looked up even when no character is required; the result is used only in the
        // required-character branch.
        Character requiredCharacter = CharactersRotator.Instance.GetCharacter(requiredCharacterName);
        string reqItem = ChoiceProperties.ItemRequired;
        string addsItem = ChoiceProperties.AddsItem;

        // The portrait is hidden only when the choice has no icon, search, item, character, group
        // or resource to show.
        if (string.IsNullOrEmpty(requiredCharacterName)
            && (rewardResources.Count == 0)
            && (requiredResources.Count == 0)
            && choice.Icon == null
            && !ChoiceProperties.StartsSearch
            && !ChoiceProperties.RequiredCharacterGroup.HasValue
            && string.IsNullOrEmpty(reqItem)
            && string.IsNullOrEmpty(addsItem))
        {
            specialPortrait.gameObject.SetActive(false);
        }
        else
        {
            specialPortrait.gameObject.SetActive(true);
            // Unavailable choices tint the portrait with the same colour used for the inactive
            // background.
            specialPortrait.color = this.choice.IsAvailable() ? Color.white : notActiveColor;

            // The branches set a priority order: explicit icon, search, required item, added item,
            // required character, character group, required resources, then rewards. For example,
            // a choice with both a required item and reward resources shows the item icon.
            if (choice.Icon != null)
            {
                specialPortrait.sprite = choice.Icon;
                specialPortraitTooltip.SetText("");
            }
            else if (ChoiceProperties.StartsSearch)
            {
                specialPortrait.sprite = GraphicsBank.Instance.ChoiceSearchIcon;
                specialPortraitTooltip.SetText(LocalizationManager.Instance.GetLocalizedString("search_this_place_tooltip", false));
            }
            else if (!string.IsNullOrEmpty(reqItem))
            {
                // ItemID is lowercased but reqItem is compared as given, so a match needs reqItem
                // already in lower case.
                var item = BoItemsBank.Instance.Items.FirstOrDefault(x => x.ItemID.ToLower() == reqItem);
                if (item != null)
                {
                    specialPortrait.sprite = item.Icon;
                    specialPortraitTooltip.SetText(string.Format(LocalizationManager.Instance.GetLocalizedString("resources_required_tooltip", false), item.LocalizedItemName));
                }
            }
            else if (!string.IsNullOrEmpty(addsItem))
            {
                var item = BoItemsBank.Instance.Items.FirstOrDefault(x => x.ItemID.ToLower() == addsItem);
                if (item != null)
                {
                    specialPortrait.sprite = item.Icon;
                    specialPortraitTooltip.SetText(string.Format(LocalizationManager.Instance.GetLocalizedString("pick_up_the_tooltip", false), item.LocalizedItemName.ToLower()));
                }
            }
            else if (!string.IsNullOrEmpty(requiredCharacterName))
            {
                specialPortrait.sprite = requiredCharacter.ChoicePortrait;
                specialPortraitTooltip.SetText(string.Format(LocalizationManager.Instance.GetLocalizedString("character_action_tooltip", false), requiredCharacter.LocalizedCharacterName));
            }
            else if (ChoiceProperties.RequiredCharacterGroup.HasValue)
            {
                specialPortrait.sprite = GetIconForGroup(ChoiceProperties.RequiredCharacterGroup.Value);
                specialPortraitTooltip.SetText("");
            }
            else if (requiredResources.Count > 0)
            {
                // A single resource shows its own icon; two or more share the "misc" icon.
                specialPortrait.sprite = BoResourcesManager.Instance.GetResourceIcon(requiredResources.Count == 1 ? requiredResources.First() : "misc");
                SetResourceTooltip(requiredResources, LocalizationManager.Instance.GetLocalizedString("resources_required_tooltip", false));
            }
            else
            {
                specialPortrait.sprite = BoResourcesManager.Instance.GetResourceIcon(rewardResources.Count == 1 ? rewardResources.First() : "misc");
                SetResourceTooltip(rewardResources, LocalizationManager.Instance.GetLocalizedString("rewards_with_tooltip", false));
            }
        }
    }

    public void SetHover(bool value)
    {
        hover = value;
        // Listeners receive null instead of properties when the window holds no choice.
        OnHover?.Invoke(hover, choice != null ? ChoiceProperties : null);
    }

    /// <summary>
    /// Only RGB is scaled and alpha becomes 1; with percent 0.5 and notActiveColor (0.8, 0.8, 0.8)
    /// the background becomes (0.4, 0.4, 0.4). The next hover change or SetColors call overwrites
    /// this.
    /// </summary>
    public void SetDisabledInPercent(float percent)
    {
        var dColor = new Color(notActiveColor.r * percent, notActiveColor.g * percent, notActiveColor.b * percent);
        var tColor = new Color(notActiveTextColor.r * percent, notActiveTextColor.g * percent, notActiveTextColor.b * percent);
        SetColors(dColor, tColor);
    }

    /// <summary>
    /// This goes through OnClickAction directly, so it fires even while the button is not
    /// interactable.
    /// </summary>
    public void ForceClick()
    {
        Debug.Log("[BoChoiceWindow] Forced click on " + name);
        OnClickAction();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// With no subscriber the click does nothing and the button stays interactable.
    /// </summary>
    void OnClickAction()
    {
        if (OnClick != null)
        {
            // Disabling before invoking means a handler that re-enables the button can do so.
            button.interactable = false; // don't allow to click twice 

            OnClick(choice);
        }
    }

    /// <summary>
    /// Availability outranks hover, so an unavailable choice keeps its inactive colours while
    /// hovered.
    /// </summary>
    void SetColors()
    {
        if (choice == null)
            return;

        if (!choice.IsAvailable())
        {
            SetColors(notActiveColor, notActiveTextColor);
        }
        else if (hover)
        {
            SetColors(hoverColor, hoverTextColor);
        }
        else
        {
            SetColors(activeColor, activeTextColor);
        }
    }

    void SetColors(Color imagesColor, Color textColor)
    {
        bgImage.color = imagesColor;
        text.color = textColor;
    }

    /// <summary>
    /// Each re-enable starts unhovered, and the setter repaints if a choice is loaded.
    /// </summary>
    void OnEnable()
    {
        hover = false;
    }

    void Clear()
    {
        text.text = "";
    }

    void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    void SetText(string newText)
    {
        text.text = newText;
    }

    void SetClickable(bool isClickable)
    {
        button.interactable = isClickable;
    }

    /// <summary>
    /// Resource keys become display names; keys other than the four listed are dropped. For
    /// example, ["health", "stamina"] gives "medicine, energy drinks", which is placed into format
    /// and then has its first letter capitalised.
    /// </summary>
    void SetResourceTooltip(List<string> resources, string format)
    {
        var resourceNames = new List<string>();
        foreach (var resource in resources)
        {
            switch (resource)
            {
                case "health":
                    resourceNames.Add("medicine");
                    break;
                case "satiety":
                    resourceNames.Add("food");
                    break;
                case "stamina":
                    resourceNames.Add("energy drinks");
                    break;
                case "morale":
                    resourceNames.Add("morale boosters");
                    break;
            }
        }

        var tooltipMessage = string.Format(format, string.Join(", ", resourceNames));
        specialPortraitTooltip.SetText(tooltipMessage.CapitalizeFirsLetter());
    }

    private Sprite GetIconForGroup(CharacterGroupType groupType)
    {
        switch (groupType)
        {
            case CharacterGroupType.Idealist:
                return GraphicsBank.Instance.ChoiceIdealistIcon;
            case CharacterGroupType.Loner:
                return GraphicsBank.Instance.ChoiceLonerIcon;
            case CharacterGroupType.Survivalist:
                return GraphicsBank.Instance.ChoiceSurvivalistIcon;
            // Any group other than the three handled here throws, which stops Set partway through.
            default:
                throw new Exception("Unknown character group type.");
        }
    }
}
