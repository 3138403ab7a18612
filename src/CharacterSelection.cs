/*
 * Runs a character selection screen. Slots are browsed by key or by click. The highlighted
 * character is mirrored into a main slot with its portrait animation, name, bio and a voice clip.
 * Selecting is allowed only for characters that are enabled and may lead; it makes the main slot's
 * character leader and fades into the "Game" scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelection : MonoBehaviour
{
    [SerializeField]
    private List<SelectionSlot> selectionSlots = new List<SelectionSlot>();
    [SerializeField]
    private SelectionSlot mainSelectionSlot;
    [SerializeField]
    private Animator characterPortrait;
    [SerializeField]
    private Text characterNameText;
    [SerializeField]
    private Text characterBioText;
    [SerializeField]
    private Button selectButton;

    [SerializeField]
    private string initialCharacterSelected = "sara";

    //Keys
    [SerializeField]
    private KeyCode prevKey = KeyCode.LeftArrow, altPrevKey = KeyCode.A, nextKey = KeyCode.RightArrow, altNextKey = KeyCode.D, selectKey = KeyCode.Space;

    [SerializeField]
    private Sprite lockedSelection;
    [SerializeField]
    private Sprite annSpecialLockedSelection;

    [SerializeField]
    private FadingSceneLoader fadeSceneLoader;

    private SelectionSlot selectedSlot;

    public void Select()
    {
        CharactersRotator.Instance.SelectLeader(mainSelectionSlot.Character.CharacterName);
        fadeSceneLoader.FadeLoadScene("Game");
    }

    /// <summary>
    /// Wraps from index 0 to the last slot. If selectedSlot is not in the list, IndexOf gives -1,
    /// which becomes -2 and also wraps to the last slot; in Next the same -1 becomes 0.
    /// </summary>
    public void Previous()
    {
        var slotIdx = selectionSlots.IndexOf(selectedSlot);
        slotIdx--;

        if (slotIdx < 0)
            slotIdx = selectionSlots.Count - 1;

        HighlightCharacter(selectionSlots[slotIdx]);
    }

    public void Next()
    {
        var slotIdx = selectionSlots.IndexOf(selectedSlot);
        slotIdx++;

        if (slotIdx >= selectionSlots.Count)
            slotIdx = 0;

        HighlightCharacter(selectionSlots[slotIdx]);
    }

    private void Start()
    {
        Initialize();
    }

    private void Awake()
    {
        Statics.Reset();
    }

    private void Update()
    {
        // The select key repeats the button's rule from HighlightCharacter, so a locked character,
        // or one that cannot lead, cannot be picked by key either.
        if (Input.GetKeyDown(prevKey) || Input.GetKeyDown(altPrevKey))
            Previous();
        else if (Input.GetKeyDown(nextKey) || Input.GetKeyDown(altNextKey))
            Next();
        else if(Input.GetKeyDown(selectKey) && selectedSlot != null && selectedSlot.Character.Enabled && !selectedSlot.Character.CannotBeALeader)
            Select();
    }

    /// <summary>
    /// Single needs exactly one slot whose character name matches initialCharacterSelected ignoring
    /// case, and throws otherwise. Click handlers are set only after the first highlight.
    /// </summary>
    private void Initialize()
    {
        //Highlight initially selected character
        var initialSlot = selectionSlots.Single(x => x.Character.CharacterName.ToLower() == initialCharacterSelected.ToLower());
        HighlightCharacter(initialSlot);

        //Assign click listeners
        foreach (var slot in selectionSlots)
            slot.OnSlotClick = HighlightCharacter;
    }

    private void HighlightCharacter(SelectionSlot newSlot)
    {
        // Without this return, hiding the new slot and then showing the old one, which is the same
        // slot, would leave it visible and replay the clip.
        if (newSlot == selectedSlot)
            return;

        newSlot.Hide();

        if (selectedSlot != null)
            selectedSlot.Show();

        selectedSlot = newSlot;
        mainSelectionSlot.SetCharacter(newSlot.Character);
        characterPortrait.runtimeAnimatorController = newSlot.Character.IdleAnimation;
        characterNameText.text = newSlot.Character.LocalizedCharacterName;
        characterBioText.text = newSlot.Character.LocalizedSelectBioWithGroups;

        newSlot.Character.OnSelectScreenClips.PlayRandom(AudioManager.Instance);

        if (newSlot.Character.Enabled && !newSlot.Character.CannotBeALeader)
        {
            selectButton.interactable = true;
            selectButton.GetComponent<TooltipEntry>().SetText(string.Empty);
        }
        else
        {
            // Only the disabled sprite changes; the highlighted and pressed sprites are copied
            // over so they survive the new SpriteState.
            selectButton.spriteState = new SpriteState() { disabledSprite = newSlot.Character.CannotBeALeader ? annSpecialLockedSelection : lockedSelection, highlightedSprite = selectButton.spriteState.highlightedSprite, pressedSprite = selectButton.spriteState.pressedSprite };
            selectButton.interactable = false;
            selectButton.GetComponent<TooltipEntry>().SetText(newSlot.Character.CannotBeALeader ? "ann_cannot_into_leading" : "you_have_to_unlock");
        }
    }
}
