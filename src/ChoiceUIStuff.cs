/*
 * Drives one on-screen choice slot: Set fills its text, clickability, colors and an optional
 * character portrait from an IBlackoutChoice, while SetEmpty and SetHidden drop the stored choice.
 * Button clicks and the configured key both go through OnClickAction, which raises onClick with
 * the current choice. Hover state lives in _hover, and every write to it repaints the colors. Init
 * must run once to wire the button listener.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChoiceUIStuff : MonoBehaviour
{
	public event Action<IBlackoutChoice> onClick;

	public static event Action<bool, IBlackoutChoice> onSetHover;

	private bool hover
	{
		get
		{
			return this._hover;
		}
		set
		{
			this._hover = value;
			this.SetColors();
		}
	}

	private void OnEnable()
	{
		// Resetting hover on each enable keeps a reused slot from showing a leftover highlight.
		this.hover = false;
	}

	private void Clear()
	{
		this.text.text = "";
	}

	private void SetVisible(bool visible)
	{
		base.gameObject.SetActive(visible);
	}

	private void SetText(string newText)
	{
		this.text.text = newText;
	}

	private void SetClickable(bool isClickable)
	{
		this.button.interactable = isClickable;
	}

	private void SetColors()
	{
		// With no choice stored, the colors are left as they were, so an empty or hidden slot
		// keeps its last look.
		if (this.choice == null)
		{
			return;
		}
		// Unavailability is checked before hover, so an unavailable choice never shows hover
		// colors.
		if (!BlackoutScriptsBase.IsAvaliable(this.choice))
		{
			this.SetColors(this.notActiveColor, this.notActiveTextColor);
			return;
		}
		if (this.hover)
		{
			this.SetColors(this.hoverColor, this.hoverTextColor);
			return;
		}
		this.SetColors(this.activeColor, this.activeTextColor);
	}

	private void SetColors(Color imagesColor, Color textColor)
	{
		this.bgImage.color = imagesColor;
		this.text.color = textColor;
	}

	public void Init()
	{
		this.button.onClick.AddListener(new UnityAction(this.OnClickAction));
		this.SetHidden();
	}

	private void OnClickAction()
	{
		this.onClick?.Invoke(this.choice);
	}

	public void SetEmpty()
	{
		this.choice = null;
		this.SetClickable(false);
		this.Clear();
	}

	public void SetHidden()
	{
		this.choice = null;
		this.SetVisible(false);
		this.SetClickable(false);
		this.Clear();
	}

	public void Set(IBlackoutChoice choice)
	{
		this.choice = choice;
		this.SetVisible(true);
		this.SetText(choice.GetLocalizedText().SanitizeText());
		if (BlackoutScriptsBase.IsAvaliable(choice))
		{
			this.SetClickable(true);
		}
		else
		{
			this.SetClickable(false);
		}
		this.SetColors();
		string requiredCharacterName = choice.status.GetRequiredCharacterName();
		Character character = ManagerBase<CharactersRotator>.Instance.GetCharacter(requiredCharacterName);
		// When no character matches, the portrait is made fully transparent rather than
		// deactivated.
		if (character == null)
		{
			this.specialPortrait.color = new Color(0f, 0f, 0f, 0f);
			return;
		}
		this.specialPortrait.color = Color.white;
		this.specialPortrait.sprite = character.ChoicePortrait;
	}

	public void SetHover(bool value)
	{
		this.hover = value;
		// The static event lets listeners outside this slot follow hover changes across every
		// slot.
		ChoiceUIStuff.onSetHover?.Invoke(this.hover, this.choice);
	}

	private void Update()
	{
		// The key is polled every frame while the object is active, whether or not the button is
		// interactable.
		if (Input.GetKeyDown(this.keyToChoose))
		{
			this.OnClickAction();
		}
	}

	[SerializeField]
	private Text text;

	[SerializeField]
	private Image bgImage;

	[SerializeField]
	private Button button;

	[SerializeField]
	private Image specialPortrait;

	[SerializeField]
	private Color activeColor;

	[SerializeField]
	private Color hoverColor;

	[SerializeField]
	private Color notActiveColor;

	[SerializeField]
	private Color activeTextColor;

	[SerializeField]
	private Color hoverTextColor;

	[SerializeField]
	private Color notActiveTextColor;

	[SerializeField]
	private KeyCode keyToChoose;

	private IBlackoutChoice choice;

	private bool _hover;
}
