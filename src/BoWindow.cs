/*
 * Drives the card-based event screen. It takes events from the region queue, shows each element's
 * image and text on a two-sided card, and turns clicks on the choice slots into actions, summaries
 * and moves. A choice either leads to another element of the current event or, at an exit or a
 * dead end, ends the event and pulls the next one, sometimes after a travel sequence during which
 * the UI is hidden. Save writes the current event and element ids, and Start reads them back to
 * resume. Lose and Win put the game on the win/lose screen, after which no new card content is
 * drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BoWindow : SaveableManagerBase<BoWindow>, MMEventListener<RegionEvents>
{
    [SerializeField]
    private bool debug;

    [SerializeField]
    private float cardAnimationTime;

    [SerializeField]
    private Image eventBackgroundImage;

    [SerializeField]
    private Image eventBackPhoto, eventFrontPhoto;

    [SerializeField]
    private Image frontEventTypeIcon, backEventTypeIcon;

    [SerializeField]
    private Text eventBackText, eventFrontText;

    [SerializeField]
    private List<BoChoiceWindow> choiceUIElements;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private BoRegionBasedEventQueueEx eventQueue;

    [SerializeField]
    private BoEvent currentEvent;

    [SerializeField]
    private BoEventElement currentElement;

    [SerializeField]
    private FadingSceneLoader fadingSceneLoader;

    [SerializeField]
    private TravelManager travelManager;

    [SerializeField]
    private CombatOverlayManager combatManager;

    [SerializeField]
    private List<GameObject> uiElementsToHide;

    [SerializeField]
    private AudioPlayGroup choiceOnClickSounds;

    [SerializeField]
    private AudioPlayGroup loseScreenAmbients;

    public List<BoChoiceWindow> ChoiceUiElements => choiceUIElements;

    /// <summary>
    /// Filled by Lose and Win with the distance text and the end reason.
    /// </summary>
    public Text reasonLabelele;
    public Text distanceLabelele;

    public GameObject loseElement;

    public Text WinDistance;

    public GameObject additionalButtonsElement;

    /// <summary>
    /// One-shot flag set through HideUiElements: the next FillChoices call clears it and returns
    /// without touching the slots.
    /// </summary>
    private bool skipNextChoiceFill = false;

    /// <summary>
    /// Replaces the current event with the event of the given id, running its start actions without
    /// buffs and showing its root element without the flip.
    /// </summary>
    public void LoadEventOnDemand(string id)
    {
        LoadStartingEvent(eventQueue.GetNextEventById(id));
    }

    public void OnBack()
    {
        // On the win/lose screen the run is over, so the save is cleared instead of written.
        if (Statics.GameState != GameState.WinLoseScreen)
        {
            ManagerBase<BoSaveLoadManager>.Instance.SaveGame();
        }
        else
        {
            ManagerBase<BoSaveLoadManager>.Instance.ClearSave();
        }
        fadingSceneLoader.FadeLoadScene("Menu", true);
    }

    public void Restart()
    {
        ManagerBase<BoSaveLoadManager>.Instance.ClearSave();
        fadingSceneLoader.FadeLoadScene("Select", false);
    }

    public void Lose(string reason = null)
    {
        // The lose panel is activated on every call, but the shutdown below runs only once; any
        // later call only logs.
        loseElement.SetActive(true);
        if (Statics.GameState != GameState.WinLoseScreen)
        {
            Statics.GameState = GameState.WinLoseScreen;
            CombatOverlayManager.Instance.StopCombat();
            AudioManager.Instance.StopAll();
            loseScreenAmbients.PlayRandom(AudioManager.Instance);
            HideUiElements();
            // The distance falls by 3 per executed event: after 10 events the label reads 360 km.
            distanceLabelele.text = (390 - (BoRegionBasedEventQueueEx.Instance.AllEventsExecutedCount * 3)) + " km";
            // An empty or null reason falls back to the characters' death reason, and either text
            // is uppercased.
            reasonLabelele.text = string.IsNullOrEmpty(reason) ? CharactersContainer.Instance.GetDeathReason().ToUpper() : reason.ToUpper();
        }
        else
        {
            Debug.Log("[BoWindow] Lose was called when the game is already over.");
        }
    }
    public void Win(string reason = null)
    {
        Statics.GameState = GameState.WinLoseScreen;
        CombatOverlayManager.Instance.StopCombat();
        HideUiElements();
        // Unlike Lose, the distance here is random, from 100 to 119, since the integer overload of
        // Random.Range excludes its upper bound.
        distanceLabelele.text = Random.Range(100, 120) + " km";
        // A given reason is shown exactly as passed; only the death-reason fallback is uppercased.
        reasonLabelele.text = reason == null ? CharactersContainer.Instance.GetDeathReason().ToUpper() : reason;
        additionalButtonsElement.SetActive(true);
    }

    public void HideUiElements(bool skipNextChoiceFill = false)
    {
        foreach (var element in uiElementsToHide)
        {
            element.SetActive(false);
        }

        foreach (var choice in choiceUIElements)
        {
            choice.SetHidden();
        }
        
        // Passing the default false also cancels any skip that is still pending.
        this.skipNextChoiceFill = skipNextChoiceFill;
    }

    public void ShowUiElements(bool showChoices = false)
    {
        foreach (var element in uiElementsToHide)
        {
            element.SetActive(true);
        }

        if (showChoices)
        {
            // Refills the slots from the element already on the card; if a skip is pending, this
            // call only clears it.
            FillChoices(currentElement);
        }
    }

    public void OnMMEvent(RegionEvents eventType)
    {
        // A newly loaded region starts its first event as a starting event, replacing the card
        // that was shown.
        if (eventType.Type == RegionEventType.RegionLoaded)
        {
            LoadStartingEvent(eventQueue.GetNextEvent());
        }
    }

    public override void Save()
    {
        // Only ids are stored; Start resolves them again through the event queue and the event's
        // element list.
        ManagerBase<BoSaveLoadManager>.Instance.SaveFile.Save<string>("boWindow.currentEvent", currentEvent.Id);
        ManagerBase<BoSaveLoadManager>.Instance.SaveFile.Save<string>("boWindow.currentElement", currentElement.Id);
    }

    protected override void Awake()
    {
        foreach (var uiElement in choiceUIElements)
        {
            uiElement.Init();
            uiElement.OnClick += OnChooseOption;
        }

        // The loader is taken from the object named Manager, replacing any inspector value.
        fadingSceneLoader = GameObject.Find("Manager").GetComponent<FadingSceneLoader>();
    }

    protected override void Start()
    {
        base.Start();

        if (ManagerBase<BoSaveLoadManager>.Instance.SaveFile.KeyExists("boWindow.currentEvent"))
        {
            currentEvent = BoRegionBasedEventQueueEx.Instance.GetNextEventById(ManagerBase<BoSaveLoadManager>.Instance.SaveFile.Load<string>("boWindow.currentEvent"));
            // First throws if the saved element id is not among the event's elements.
            currentElement = currentEvent.Elements.First(x => x.Id == ManagerBase<BoSaveLoadManager>.Instance.SaveFile.Load<string>("boWindow.currentElement"));
            // A resumed card is shown without the flip animation, and without the start actions
            // again; only its icons are set up.
            ShowEventElement(currentElement, false);
            frontEventTypeIcon.gameObject.SetActive(currentEvent.SubType == BoEventSubtype.PersonalQuest);
            backEventTypeIcon.gameObject.SetActive(currentEvent.SubType == BoEventSubtype.PersonalQuest);
        }
        else
        {
            LoadStartingEvent(eventQueue.GetNextEvent());
        }        
    }

    private void OnGUI()
    {
    }

    private void ShowEventElement(BoEventElement element, bool animate = true)
    {
        StartCoroutine(ShowingEventElement(element, animate));
    }

    private IEnumerator ShowingEventElement(BoEventElement element, bool animate)
    {
        // Once the game is won or lost, requests to show further elements are ignored.
        if (Statics.GameState != GameState.WinLoseScreen)
        {
            Debug.Log($"[BoWindow Debug]: {element.Name}({element.Id}) from event {currentEvent.Name}({currentEvent.Id})");
            currentElement = element;
            // The back face gets the new content before the wait and the front face only after it,
            // so the old front stays visible until the flip time has passed.
            eventBackPhoto.sprite = element.Image;
            eventBackText.text = element.LocalizedText.Trim();
            EmptyAllChoices();

            // With animate false or debug on, nothing yields before the end, so the whole body
            // runs inside the StartCoroutine call.
            if (animate && !debug)
            {
                combatManager.HideTimebar();
                animator.SetTrigger("anim");
                yield return new WaitForSeconds(cardAnimationTime);
                combatManager.ShowTimebar();
            }

            eventFrontPhoto.sprite = element.Image;
            eventFrontText.text = element.LocalizedText;

            if (element.Audio != null)
            {
                AudioManager.Instance.PlayForEvent(element.Audio);
            }

            FillChoices(element);
        }
        else
        {
            Debug.Log("[BoWindow Debug]: Skipping showing event element - game lost.");
        }

        yield break;
    }

    private void OnChooseOption(BoEventElementChoice choice)
    {
        // An unavailable choice is refused only when the game state is not Game.
        if (choice != null && !choice.IsAvailable() && Statics.GameState != GameState.Game)
        {
            Debug.LogError($"[BoWindow Debug]: Choosen option is not avaliable, and yet was clicked? Choice id {choice.Id}");
            return;
        }

        choiceOnClickSounds.PlayRandom(AudioManager.Instance);

        // Actions run before the next step is chosen; if they put the game on the win/lose screen,
        // the next element is not drawn.
        TemporaryStaticGameActions.Execute(choice.Actions);

        if (choice.Summary.IsConfigured)
        {
            // The summary is recorded against the element the choice belonged to, before
            // currentElement moves on.
            Statics.AddSummary(choice.Summary, currentElement);
        }

        if (choice.IsExitNode())
        {
            LoadNextEvent(choice);
            return;
        }

        var nextElement = choice.NextElement;

        // A jump id overrides NextElement; an id not found in the current event leaves nextElement
        // null, which is then treated as a dead end.
        if (!string.IsNullOrEmpty(choice.JumpToElementId))
        {
            nextElement = currentEvent.Elements.FirstOrDefault(x => x.Id == choice.JumpToElementId);

            if (nextElement == null)
            {
                Debug.LogWarning($"[BoWindow Debug]: Choice node should jump to element '{choice.JumpToElementId}' but it was not found.");
            }
        }

        // Event audio is stopped only when both the current and the next element carry audio.
        if (currentElement.Audio != null)
        {
            if (nextElement?.Audio != null)
            {
                    AudioManager.Instance.StopForEvent();
            }
        }

        // A dead end ends the event like an exit, but because the choice is not an exit node, no
        // NextEventId is queued.
        if (nextElement == null || nextElement.IsEmptyDefault)
        {
            Debug.Log($"[BoWindow Debug]: Choice node {choice.Id} is not an exit node, but there is no next element attached or it's empty default. Getting next event from random queue.");
            LoadNextEvent(choice);
            return;
        }

        ShowEventElement(nextElement);
    }

    private void EmptyAllChoices()
    {
        foreach (var choice in choiceUIElements)
        {
            choice.SetEmpty();
        }
    }

    private void FillChoices(BoEventElement element)
    {
        if (skipNextChoiceFill)
        {
            skipNextChoiceFill = false;
            return;
        }
        
        // Slots are filled by index: with four slots and two choices, slots 0 and 1 get choices
        // and slots 2 and 3 are hidden; a null Choices list hides every slot.
        for (var i = 0; i < choiceUIElements.Count; i++)
        {
            var choiceUi = choiceUIElements[i];

            if (element.Choices != null && element.Choices.Count > i)
            {
                choiceUi.Set(element.Choices[i]);
            }
            else
            {
                choiceUi.SetHidden();
            }
        }
    }

    private void LoadStartingEvent(BoEvent boEvent)
    {
        currentEvent = boEvent;
        OnEventStart(boEvent, false);
        ShowEventElement(boEvent.RootElement, false);
    }

    private void LoadNextEvent(BoEventElementChoice choice)
    {
        AudioManager.Instance.StopForEvent();
        // Travel is used only when the ending event has travel and the queue's next event is not a
        // death event; otherwise the card changes in place.
        if (currentEvent != null && currentEvent.HasTravel() && !eventQueue.IsNextEventAnDeathEvent())
        {
            StartCoroutine(LoadingNextEventWithTravel(choice));
        }
        else
        {
            StartCoroutine(LoadingNextEvent(choice));
        }
    }

    private IEnumerator LoadingNextEvent(BoEventElementChoice choice)
    {
        OnEventEnd();
        
        // Waits in 0.1 s steps for any travel already running to finish before taking the next
        // event.
        while (travelManager.IsRunning())
        {
            yield return new WaitForSeconds(0.1f);
        }

        // An exit choice hands its NextEventId to the queue before the next event is requested.
        if (choice.IsExitNode())
        {
            eventQueue.EnqueueToExecuteNext(choice.NextEventId);
        }

        var boEvent = eventQueue.GetNextEvent();

        // On a null event the method only logs; currentEvent and the card stay as they were.
        if (boEvent == null)
        {
            Debug.Log("[BoWindow Debug]: event loading failed, queue returned no event. Critical error, game cannot continue in this state.");
        }
        else
        {
            currentEvent = boEvent;
            OnEventStart(boEvent);
            ShowEventElement(boEvent.RootElement);
        }
    }

    private IEnumerator LoadingNextEventWithTravel(BoEventElementChoice choice)
    {
        OnEventEnd();

        if (!debug)
        {
            animator.SetTrigger("anim");
            yield return new WaitForSeconds(cardAnimationTime);
        }

        // The ending event is kept before the queue is advanced, because its TravelMeters value
        // goes to Move.
        var currentTravelTimeEvent = currentEvent;

        if (choice.IsExitNode())
        {
            eventQueue.EnqueueToExecuteNext(choice.NextEventId);
        }

        HideUiElements();
        // The last argument is false when the queue's next event is a camp event.
        travelManager.Move(currentTravelTimeEvent.TravelMeters, false, !eventQueue.IsNextEventAnCampEvent());

        while (travelManager.IsRunning())
        {
            yield return new WaitForSeconds(0.1f);
        }
             
        var boEvent = eventQueue.GetNextEvent();
            
        if (boEvent == null)
        {
            Debug.Log("[BoWindow Debug]: event loading failed, queue returned no event. Critical error, game cannot continue in this state.");
        }
        else
        {
            currentEvent = boEvent;
            // Containers come back without choices, and the unanimated ShowEventElement fills the
            // slots at once, so here start actions and buffs run after the card is drawn.
            ShowUiElements();
            ShowEventElement(boEvent.RootElement, false);
            OnEventStart(boEvent);
        }
    }

    private void OnEventEnd()
    {
        TemporaryStaticGameActions.Execute(currentEvent.EventEndActions);
    }

    private void OnEventStart(BoEvent newEvent, bool triggerBuffs = true)
    {
        if (triggerBuffs)
        {
           CharactersContainer.Instance.TriggerTurnBasedBuffs();
        }

        TemporaryStaticGameActions.Execute(newEvent.EventStartActions);

        frontEventTypeIcon.gameObject.SetActive(newEvent.SubType == BoEventSubtype.PersonalQuest);
        backEventTypeIcon.gameObject.SetActive(newEvent.SubType == BoEventSubtype.PersonalQuest);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Listening is tied to the enabled state, so a disabled window ignores region events.
        this.MMEventStartListening<RegionEvents>();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        this.MMEventStopListening<RegionEvents>();
    }
}
