/*
 * Holds one room's door and search buttons and raises OnOpen or OnSearch with itself and the
 * clicked button. Setup without a save state rolls a closed or locked door and picks the search
 * spots at random. With a state it restores those flags and the button visibility, wiring click
 * listeners only for buttons left active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Room : MonoBehaviour
{
    public event Action<Room, Button> OnSearch;
    public event Action<Room, Button> OnOpen;

    [HideInInspector]
    public List<Button> searchButtons;

    [HideInInspector]
    public Button doorButton;

    public Image closedRoomOverlay;

    /// <summary>
    /// Closed, Locked and Empty are read by House to choose the door behaviour and are copied into
    /// RoomSaveState.
    /// </summary>
    public bool Closed;

    public bool Locked;

    public bool Empty;

    public void OnSearchClick(Room room, Button button)
    {
        OnSearch(room, button);
    }

    public void OnDoorOpen(Room room, Button button)
    {
        OnOpen(room, button);
    }

    public void Setup(Button doorObject, RoomSaveState state = null)
    {
        if (state == null)
        {
            SetupDoor(doorObject);
            SetupSearchButtons();
        }
        else
        {
            doorButton = doorObject;
            Closed = state.Closed;
            Locked = state.Locked;
            Empty = state.Empty;

            doorButton.gameObject.SetActive(state.DoorButtonState);
            if (state.DoorButtonState)
            {
                doorButton.onClick.AddListener(() => OnDoorOpen(this, doorButton));
            }
            SetupRoomOverlay(state.RoomOverlayState);

            // Only buttons listed in the save go back into searchButtons, so the next GetSaveState
            // writes the same set again; unlisted ones are hidden.
            foreach (Button searchButton in GetComponentsInChildren<Button>().ToList())
            {
                if (state.SearchButtonsState.ContainsKey(searchButton.name))
                {
                    searchButtons.Add(searchButton);
                    searchButton.gameObject.SetActive(state.SearchButtonsState[searchButton.name]);
                    if (state.SearchButtonsState[searchButton.name])
                    {
                        searchButton.onClick.AddListener(() => OnSearchClick(this, searchButton));
                    }
                }
                else
                {
                    searchButton.gameObject.SetActive(false);
                }
            }
        }
    }

    public void FadeOutOverlay()
    {
        StartCoroutine(FadeOut());
    }

    private void SetupDoor(Button doorButton)
    {
        this.doorButton = doorButton;
        // With both chances at 0.5, a door is closed half the time and locked a quarter of the
        // time, since locking is only rolled for closed doors.
        if (UnityEngine.Random.value <= ManagerBase<SearchManager>.Instance.ClosedDoorChance)
        {
            Closed = true;
            if (UnityEngine.Random.value <= ManagerBase<SearchManager>.Instance.LockedDoorChance)
            {
                Locked = true;
            }
        }

        // Empty comes from the prefab, so an empty room shows no door or overlay even when the
        // roll closed it.
        if (Empty || !Closed)
        {
            this.doorButton.gameObject.SetActive(false);
            SetupRoomOverlay(false);
        }
        else
        {
            this.doorButton.onClick.AddListener(() => OnDoorOpen(this, this.doorButton));
            SetupRoomOverlay(true);
        }
    }

    private void SetupSearchButtons()
    {
        List<Button> buttons = GetComponentsInChildren<Button>().ToList();
        // Integer Random.Range(2, 3) always returns 2, so two buttons stay active as search spots
        // and the rest are hidden.
        searchButtons = buttons.GetRandomElements(UnityEngine.Random.Range(2, 3)).ToList();

        foreach (Button searchButton in buttons)
        {
            if (searchButtons.Contains(searchButton))
            {
                searchButton.onClick.AddListener(() => OnSearchClick(this, searchButton));
            }
            else
            {
                searchButton.gameObject.SetActive(false);
            }
        }
    }

    private void SetupRoomOverlay(bool state)
    {
        if (closedRoomOverlay != null)
        {
            closedRoomOverlay.gameObject.SetActive(state);
        }
    }

    private IEnumerator FadeOut()
    {
        while (closedRoomOverlay.color.a > 0.0f)
        {
            // Alpha drops by 0.1 every 0.1 seconds, so a fully opaque overlay fades in about a
            // second; the color is set to black on each step.
            closedRoomOverlay.color = new Color(0, 0, 0, closedRoomOverlay.color.a - 0.1f);
            yield return new WaitForSeconds(0.1f);
        }
        closedRoomOverlay.gameObject.SetActive(false);
    }
}
