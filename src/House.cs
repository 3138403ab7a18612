/*
 * Runs one house search. Setup either fills the room slots at random or rebuilds them from a saved
 * SearchSaveState, and subscribes to each Room's open and search events. Those handlers remember
 * the clicked room and button, then show a mini window chosen from the door or reward lists. The
 * OpenDoor and SearchComplete messages add danger through OnDanger. Danger at 80 or more starts a
 * rising sound and a per-second climb, and reaching 100 shows a combat event that blocks further
 * events and leaving. GetSaveState captures danger, difficulty, used unique rewards and per-room
 * button states for SearchManager to store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class House : MonoBehaviour
{
    /// <summary>
    /// Current danger from 0 to 100; it is reset to 0 in Awake and otherwise changed only inside
    /// OnDanger.
    /// </summary>
    [SerializeField]
    private float dangerLevel;

    [SerializeField]
    private List<RoomSlot> roomSlots;

    [SerializeField]
    private List<GameObject> availableRooms;

    [SerializeField]
    private List<GameObject> emptyRoomPrefabs;

    [SerializeField]
    private GameObject dangerBar;

    [SerializeField]
    [Header("Combat events Note: that chances must add to 1.0!")]
    private List<SearchReward> combatEvents;

    [SerializeField]
    [Header("Rewards Note: that chances must add to 1.0!")]
    private List<SearchReward> rewards;

    [SerializeField]
    [Header("Door event Note: that chances must add to 1.0!")]
    private List<SearchReward> doorEvents;

    /* AUDIO */
    /*----------------------------------------------------------------------------------------------------------------*/
    [SerializeField]
    private AudioPlayGroup searchCompletedAudioClip;

    [SerializeField]
    private AudioPlayGroup onDoorOpenedAudioClip;

    [SerializeField]
    private AudioClip dangerRisingAudioClip;

    [SerializeField]
    private AudioPlayGroup singleHearthBeat;

    [SerializeField]
    private GameObject nightWindows;

    [SerializeField]
    private GameObject exitBtn;

    /// <summary>
    /// 1-based index into SearchManager.DangerPerLevel, read by GetDangerAmount.
    /// </summary>
    private int difficulty;
    /// <summary>
    /// Set the first time danger reaches 80, so the rising sound and SlowlyIncreaseDanger start
    /// only once for this house.
    /// </summary>
    private bool slowIncrease = false;
    /// <summary>
    /// Room and button of the last door or search click; OnDoorOpened and OnSearchComplete hide
    /// that button and fade that room when their message arrives.
    /// </summary>
    private Room currentRoom;
    private Button currentButton;
    private AudioManager audioManager;
    /// <summary>
    /// Event ids of unique rewards already shown; saved with the house so each unique entry appears
    /// at most once per search, even across a reload.
    /// </summary>
    private List<string> usedRewards = new List<string>();
    private const string OPEN_DOOR_MESSAGE = "OpenDoor";
    private const string SEARCH_COMPLETE_MESSAGE = "SearchComplete";

    /// <summary>
    /// Once true, TriggerRandomEvent and Exit return early.
    /// </summary>
    private bool combatEventTriggered = false;
    private BoMiniWindow lastMiniWindow;

    public void Setup(int difficulty, int minimumRooms)
    {
        // A non-positive difficulty becomes 1, so GetDangerAmount never reads DangerPerLevel at
        // index -1.
        this.difficulty = difficulty > 0 ? difficulty : 1;
        SetupNightWindows();
        Randomize(minimumRooms);
    }

    public void Setup(SearchSaveState state)
    {
        difficulty = state.Difficulty;
        SetupNightWindows();
        LoadSearchState(state);

        // The mini window resumes the saved card in its Start.
        if (combatEventTriggered || ManagerBase<BoSaveLoadManager>.Instance.SaveFile.KeyExists(BoMiniWindow.CurrentEventSaveKey))
        {
            ManagerBase<PrefabBank>.Instance.GetPrefabInstance("miniWindow", transform.parent);
        }
    }

    public void Exit()
    {
        // The button is disabled before the combat check, so during a combat event it stays
        // disabled and leaving is refused.
        exitBtn.GetComponent<Button>().interactable = false;
        if (combatEventTriggered)
        {
            return;
        }

        audioManager.Stop(dangerRisingAudioClip);
        ManagerBase<SearchManager>.Instance.StopSearch();
        // Removing the saved search keeps SearchManager.Start from restoring this house on the
        // next launch.
        if (ManagerBase<BoSaveLoadManager>.Instance.SaveFile.KeyExists("searchSaveState"))
        {
            ManagerBase<BoSaveLoadManager>.Instance.SaveFile.DeleteKey("searchSaveState");
        }
    }

    public SearchSaveState GetSaveState()
    {
        // Prefab names have "(Clone)" removed so loading can match them by exact name against the
        // prefab lists; search buttons are stored by name with their active flag, and null entries
        // are skipped.
        return new SearchSaveState
        {
            HousePrefabName = gameObject.name.Replace("(Clone)", ""),
            DangerLevel = dangerLevel,
            Difficulty = difficulty,
            CombatEventTriggered = combatEventTriggered,
            UsedRewards = usedRewards,
            RoomsState = roomSlots.Select(x =>
            {
                Room room = x.Room.GetComponent<Room>();
                RoomSlotSaveState state = new RoomSlotSaveState
                {
                    RoomSlotName = x.name,
                    RoomPrefabName = x.Room.gameObject.name.Replace("(Clone)", ""),
                    RoomsState = new RoomSaveState
                    {
                        Closed = room.Closed,
                        DoorButtonState = room.doorButton.IsActive(),
                        Empty = room.Empty,
                        Locked = room.Locked,
                        RoomOverlayState = room.closedRoomOverlay != null && room.closedRoomOverlay.IsActive(),
                        SearchButtonsState = new Dictionary<string, bool>()
                    }
                };

                foreach(Button searchBtn in room.searchButtons)
                {
                    if (searchBtn != null)
                    {
                        state.RoomsState.SearchButtonsState.Add(searchBtn.name, searchBtn.IsActive());
                    }
                }

                return state;
            }).ToList()
        };
    }

    private void Awake ()
    {
        // Awake runs during Instantiate, before SearchManager calls Setup, so the danger that
        // LoadSearchState adds starts from this zero.
        dangerLevel = 0.0f;
        ResizeImage(dangerLevel);
        audioManager = ManagerBase<AudioManager>.Instance;
    }

    private void Start ()
    {
        // The bar is refreshed by polling every half second, not on each danger change.
        StartCoroutine(ResizeImageCoroutine());
    }

    private void Update ()
    {
    }

    private void OnEnable()
    {
        // Paired with OnDisable so a disabled or destroyed house stops reacting to these messages.
        MessageManager.StartListening(OPEN_DOOR_MESSAGE, OnDoorOpened);
        MessageManager.StartListening(SEARCH_COMPLETE_MESSAGE, OnSearchComplete);
    }

    private void OnDisable()
    {
        MessageManager.StopListening(OPEN_DOOR_MESSAGE, OnDoorOpened);
        MessageManager.StopListening(SEARCH_COMPLETE_MESSAGE, OnSearchComplete);
    }

    private void SetupNightWindows()
    {
        if (nightWindows != null && ManagerBase<TravelManager>.Instance != null)
        {
            DateTime currentTime = ManagerBase<TravelManager>.Instance.GetCurrentTime();
            // Hours 18 through 23 and 0 through 6 count as night, so 06:45 is night and 07:00 is
            // not. The windows are only switched on here, never off.
            if (currentTime.Hour >= 18 || currentTime.Hour <= 6)
            {
                nightWindows.SetActive(true);
            }
        }
    }

    private void Randomize(int minimumRooms)
    {
        // Integer Random.Range excludes its maximum. With 5 slots and minimumRooms 2 this fills 2,
        // 3 or 4 rooms. With minimumRooms at or above the slot count, every slot gets a room.
        int roomCount = roomSlots.Count > minimumRooms
                           ? UnityEngine.Random.Range(minimumRooms, roomSlots.Count)
                           : roomSlots.Count;

        List<RoomSlot> randomRoomSlots = new List<RoomSlot>(roomSlots);
        List<GameObject> usedRooms = new List<GameObject>();

        for (int i = 0; i < roomCount; i++)
        {
            RoomSlot randomRoomSlot = randomRoomSlots.GetRandomElement();
            // Excepting usedRooms keeps any room prefab from being placed twice in one house.
            GameObject randomRoom = availableRooms.Except(usedRooms).GetRandomElement();

            usedRooms.Add(randomRoom);

            Room createdRoom = randomRoomSlot.SetRoom(randomRoom, null);
            createdRoom.OnOpen += OnDoorOpen;
            createdRoom.OnSearch += OnSearch;
            // Removing the slot stops it from being picked again; the slots still left after the
            // loop get empty rooms.
            randomRoomSlots.Remove(randomRoomSlot);
        }

        foreach(RoomSlot roomSlot in randomRoomSlots)
        {
            // Empty rooms get no OnOpen or OnSearch handlers.
            roomSlot.SetRoom(emptyRoomPrefabs.GetRandomElement(), null);
        }
    }

    private void LoadSearchState(SearchSaveState state)
    {
        difficulty = state.Difficulty;
        combatEventTriggered = state.CombatEventTriggered;
        usedRewards = state.UsedRewards;
        // Adding the saved level to the zero set in Awake replays the thresholds. A saved 85
        // restarts the rising sound and the per-second climb, while a level below 80 plays
        // singleHearthBeat.
        StartCoroutine(OnDanger(state.DangerLevel));

        foreach (RoomSlot roomSlot in roomSlots)
        {
            // Slots are matched to saved entries by GameObject name. Rooms are matched to prefabs
            // in the empty or available list by the saved prefab name.
            RoomSlotSaveState roomState = state.RoomsState.FirstOrDefault(x => x.RoomSlotName == roomSlot.name);
            GameObject room = roomState.RoomsState.Empty
                ? emptyRoomPrefabs.FirstOrDefault(x => x.name == roomState.RoomPrefabName)
                : availableRooms.FirstOrDefault(x => x.name == roomState.RoomPrefabName);

            Room createdRoom = roomSlot.SetRoom(room, roomState.RoomsState);
            createdRoom.OnOpen += OnDoorOpen;
            createdRoom.OnSearch += OnSearch;
        }
    }

    private void OnDoorOpen(Room room, Button button)
    {
        onDoorOpenedAudioClip.PlayRandom(audioManager);
        currentRoom = room;
        currentButton = button;

        // An unlocked closed door opens at once through the same path as the OpenDoor message. A
        // locked one shows a door event instead, and an open door only plays the sound and records
        // the room.
        if (room.Closed && !room.Locked)
        {
            // door was closed, but not locked, open it
            OnDoorOpened(OpenDoor.NormalOpenEvent());
        }
        else if (room.Closed && room.Locked)
        {
            TriggerRandomEvent(doorEvents);
        }
    }

    private void OnSearch(Room room, Button button)
    {
        searchCompletedAudioClip.PlayRandom(audioManager);
        Debug.Log("on search for room " + room.name);
        currentRoom = room;
        currentButton = button;
        //just trigger a random reward
        TriggerRandomEvent(rewards);
    }

    private void OnDoorOpened(IBoMessage boMessage)
    {
        OpenDoor openDoor = boMessage as OpenDoor;
        // With the default DangerPerLevel and difficulty 2, the base is 15. ForceOpen makes it 30
        // and CrowbarOpen makes it 22.5, while any other method keeps 15.
        float amount = GetDangerAmount();

        if (openDoor.MethodUsed == "ForceOpen")
        {
            amount *= ManagerBase<SearchManager>.Instance.ForceOpenMultiplier;
            ManagerBase<SearchManager>.Instance.ForceDoorOpenedClips.PlayRandom(audioManager);
        }
        else if (openDoor.MethodUsed == "CrowbarOpen")
        {
            amount *= ManagerBase<SearchManager>.Instance.CrowbarOpenMultiplier;
            ManagerBase<SearchManager>.Instance.TinkerDoorOpenedClips.PlayRandom(audioManager);
        }

        StartCoroutine(OnDanger(amount));

        if (currentButton != null)
        {
            // Hiding the clicked button keeps the same door or search spot from being used again.
            currentButton.gameObject.SetActive(false);
        }
        if (currentRoom != null)
        {
            currentRoom.FadeOutOverlay();
        }
    }

    private void OnSearchComplete(IBoMessage boMessage)
    {
        StartCoroutine(OnDanger(GetDangerAmount()));

        if (currentButton != null)
        {
            currentButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds danger only while the total stays under 100; any step that would reach 100 instead
    /// fills the meter and triggers the combat event after half a second.
    /// </summary>
    private IEnumerator OnDanger(float value)
    {
        // Example: 75 plus 10 gives 85, which starts the climb; 95 plus 10 would pass 100, so it
        // takes the else branch.
        if (dangerLevel + value < 100.0f)
        {
            dangerLevel += value;
            if (dangerLevel < 80.0f)
            {
                // Below 80 each increase plays a heartbeat. Once slowIncrease is true, later
                // increases at 80 or more play nothing new.
                singleHearthBeat.PlayRandom(ManagerBase<AudioManager>.Instance);
            }
            else if (dangerLevel >= 80.0f && !slowIncrease)
            {
                slowIncrease = true;
                audioManager.Play(dangerRisingAudioClip, true);
                StartCoroutine(SlowlyIncreaseDanger());
            }
        }
        else
        {
            dangerLevel = 100.0f;
            // The pause lets the full bar show before the combat window opens; only then is the
            // rising sound stopped.
            yield return new WaitForSeconds(0.5f);
            audioManager.Stop(dangerRisingAudioClip);
            // Passing true hides the mini window that may still be open.
            TriggerRandomEvent(combatEvents, true);
            // This is set after the call because TriggerRandomEvent returns early once the flag is
            // true.
            combatEventTriggered = true;
        }
    }

    private IEnumerator SlowlyIncreaseDanger()
    {
        while (dangerLevel >= 80.0f && dangerLevel < 100.0f)
        {
            // Yielding the nested coroutine waits for it to finish, including its half-second
            // pause at 100. With DangerPerSecond at 2, a meter at 80 fills in about ten one-second
            // steps, and the loop ends once OnDanger sets 100.
            yield return OnDanger(ManagerBase<SearchManager>.Instance.DangerPerSecond);
            yield return new WaitForSeconds(1.0f);
        }
    }

    private IEnumerator ResizeImageCoroutine()
    {
        // The level is checked before each wait, so the update right after the wait in which
        // danger hit 100 still draws the full bar before the loop ends.
        while (dangerLevel < 100.0f)
        {
            yield return new WaitForSeconds(0.5f);
            ResizeImage(dangerLevel);
        }
    }

    private void ResizeImage (float percent)
    {
        percent = percent > 100 ? 100 : percent;
        // The x scale is the filled fraction: danger 45 gives 0.45, and anything above 100 is
        // capped at 1.
        dangerBar.transform.localScale = new Vector3(Mathf.Clamp01(percent / 100.0f), 1, 1);
    }

    private void TriggerRandomEvent(List<SearchReward> rewards, bool closeLastWindow = false)
    {
        if (combatEventTriggered)
        {
            return;
        }
        if (closeLastWindow && lastMiniWindow != null )
        {
            lastMiniWindow.Hide();
        }
        // One roll in [0,1] serves both passes. Entries are sorted by ascending Chance, and the
        // first whose Chance is at least the roll wins, so each Chance is compared with the roll
        // directly and never summed. With chances 0.2 and 0.5 and a roll of 0.3, the 0.5 entry is
        // shown; a roll above every Chance shows nothing.
        float rand = UnityEngine.Random.value;

        // first pick up unique ones
        foreach (SearchReward reward in rewards.Where(x => x.Unique && !usedRewards.Contains(x.EventId)).OrderBy(x => x.Chance))
        {
            if (rand <= reward.Chance)
            {
                GameObject miniWindowObject = ManagerBase<PrefabBank>.Instance.GetPrefabInstance("miniWindow", transform.parent);
                lastMiniWindow = miniWindowObject.GetComponent<BoMiniWindow>();
                lastMiniWindow.Show(reward.EventId, true);
                // Recording the id drops this entry from every later unique pass.
                usedRewards.Add(reward.EventId);
                return;
            }
        }

        // pick random ones
        foreach (SearchReward reward in rewards.Where(x => !x.Unique).OrderBy(x => x.Chance))
        {
            if (rand <= reward.Chance)
            {
                GameObject miniWindowObject = ManagerBase<PrefabBank>.Instance.GetPrefabInstance("miniWindow", transform.parent);
                lastMiniWindow = miniWindowObject.GetComponent<BoMiniWindow>();
                lastMiniWindow.Show(reward.EventId, true);
                return;
            }
        }
    }

    private float GetDangerAmount()
    {
        // Difficulty is 1-based, and past the end of the list the last value is used. With the
        // defaults, difficulty 1 gives 10 and difficulty 5 gives 20.
        return ManagerBase<SearchManager>.Instance.DangerPerLevel.Count >= difficulty
            ? ManagerBase<SearchManager>.Instance.DangerPerLevel[difficulty - 1]
            : ManagerBase<SearchManager>.Instance.DangerPerLevel.Last();
    }
}
