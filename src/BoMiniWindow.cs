/*
 * Shows a branching event as a card with an image, a text and a row of choice windows. Clicking a
 * choice runs its actions, records its summary, then shows the next element or ends the event.
 * Show takes an event by id from the scene's IEventQueue, runs its start actions and shows its
 * root element. Progress is saved as the ids of the current event and element, and Start restores
 * it when the event key is present. Awake must wire the choice clicks and find the "Manager"
 * object before Show is called, and ending the event clears the saved keys.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoMiniWindow : MonoBehaviour, ISaveableManager
{
        #region Public Properties

        /// <summary>
        /// Returns the serialized list itself, so a caller that changes it changes which windows
        /// FillChoices and Hide go through.
        /// </summary>
        public List<BoChoiceWindow> ChoiceUiElements
        {
            get { return choiceUIElements; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Looks up the object named "Manager" and takes the queue and combat overlay from it; the
        /// serialized animator is replaced by the Animator on this object.
        /// </summary>
        public void Initialize()
        {
            var managerGameObject = GameObject.Find("Manager");

            animator = transform.GetComponent<Animator>();
            eventQueue = managerGameObject.GetComponent<IEventQueue>();
            combatManager = managerGameObject.GetComponent<CombatOverlayManager>();
        }

        /// <summary>
        /// hideOnEventEnd can be set after loading because OnEventEnd is only reached from a later
        /// choice click.
        /// </summary>
        public void Show(string eventId, bool hideOnEventEnd = true)
        {
            LoadStartingEvent(eventQueue.GetNextEventById(eventId));

            this.hideOnEventEnd = hideOnEventEnd;
        }

        /// <summary>
        /// Clears hover on every choice window, then destroys the whole object, which disables it
        /// and so unregisters it from saving through OnDisable.
        /// </summary>
        public void Hide()
        {
            foreach (var window in choiceUIElements)
            {
                window.SetHover(false);
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Choices are hidden here but not restored by ShowUiElements; they reappear only when
        /// FillChoices runs for the next element.
        /// </summary>
        public void HideUiElements()
        {
            foreach (var element in uiElementsToHide)
            {
                element.SetActive(false);
            }

            foreach (var choice in choiceUIElements)
            {
                choice.SetHidden();
            }
        }

        public void ShowUiElements()
        {
            foreach (var element in uiElementsToHide)
            {
                element.SetActive(true);
            }
        }

        /// <summary>
        /// Stores only the ids; Start turns them back into objects through the region event queue
        /// and the event's element list.
        /// </summary>
        public void Save()
        {
            BoSaveLoadManager.Instance.SaveFile.Save<string>(CurrentEventSaveKey, currentEvent.Id);
            BoSaveLoadManager.Instance.SaveFile.Save<string>(CurrentElementSaveKey, currentElement.Id);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Each window is initialised before its click is routed to OnChooseOption, and all of this
        /// runs before Start can restore a saved card.
        /// </summary>
        private void Awake()
        {
            foreach (var element in choiceUIElements)
            {
                element.Init();
                element.OnClick += OnChooseOption;
            }

            Initialize();
        }

        private void Start()
        {
            BoSaveLoadManager.Instance.RegisterSaveableManager(this);

            // On restore the start actions are not run again, and the saved card is shown without
            // animation; First throws if the saved element id is no longer in the event.
            if (BoSaveLoadManager.Instance.SaveFile.KeyExists(CurrentEventSaveKey))
            {
                var eventId = BoSaveLoadManager.Instance.SaveFile.Load<string>(CurrentEventSaveKey);
                this.currentEvent = BoRegionBasedEventQueueEx.Instance.GetNextEventById(eventId);

                var elementId = BoSaveLoadManager.Instance.SaveFile.Load<string>(CurrentElementSaveKey);
                this.currentElement = currentEvent.Elements.First(x => x.Id == elementId);

                ShowEventElement(currentElement, animate: false);
            }
        }

        /// <summary>
        /// A disabled or destroyed window drops out of the save manager, so its state is no longer
        /// written.
        /// </summary>
        protected virtual void OnDisable()
        {
            BoSaveLoadManager.Instance.UnregisterSaveableManager(this);
        }

        /// <summary>Loads an event element into the mini window.</summary>
        private void ShowEventElement(BoEventElement element, bool animate = true)
        {
            StartCoroutine(ShowingEventElement(element, animate));
        }

        /// <summary>
        /// The back face gets the new content at once and the choices are emptied, so nothing stale
        /// can be clicked during the flip. With animate true the timebar is hidden for
        /// cardAnimationTime seconds while the animation plays; with animate false nothing yields
        /// and the whole card is set within the same call.
        /// </summary>
        private IEnumerator ShowingEventElement(BoEventElement element, bool animate)
        {
            Debug.Log($"[BoMiniWindow Debug]: {element.Name}({element.Id}) from event {currentEvent.Name}({currentEvent.Id})");

            currentElement = element;
            eventBackPhoto.sprite = element.Image;
            eventBackText.text = element.LocalizedText;

            EmptyAllChoices();

            if (animate)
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

        /// <summary>Callback on choice node clicked.</summary>
        private void OnChooseOption(BoEventElementChoice choice)
        {
            // An unavailable choice is refused and logged, except in the main menu state, where it
            // goes through.
            if ((choice != null) && !choice.IsAvailable() && (Statics.GameState != GameState.MainMenu))
            {
                Debug.LogError($"[BoMiniWindow Debug]: Choosen option is not avaliable, and yet was clicked? Choice id {choice.Id}");
                return;
            }

            // Event audio is stopped only when the card being left had audio, before the next card
            // may start its own.
            if (currentElement.Audio != null)
            {
                AudioManager.Instance.StopForEvent();
            }

            // Actions and the summary are applied before branching, so exit choices apply them
            // too.
            TemporaryStaticGameActions.Execute(choice.Actions);

            if (choice.Summary.IsConfigured)
            {
                Statics.AddSummary(choice.Summary, currentElement);
            }

            if (choice.IsExitNode())
            {
                OnEventEnd();
                return;
            }

            // Handle jump to element
            var nextElement = choice.NextElement;

            // A jump id overrides NextElement and is looked up only among the current event's
            // elements.
            if (!string.IsNullOrEmpty(choice.JumpToElementId))
            {
                // This means there was jump to element X... we should update the nextElement
                // by finding it on the event.
                nextElement = currentEvent.Elements.FirstOrDefault(x => x.Id == choice.JumpToElementId);

                if (nextElement == null)
                {
                    Debug.LogWarning($"[BoMiniWindow Debug]: Choice node should jump to element '{choice.JumpToElementId}' but it was not found.");
                }
            }

            // For example, a choice with a NextElement set but a jump id that is not found ends up
            // with null here and ends the event instead of continuing.
            if ((nextElement == null) || nextElement.IsEmptyDefault)
            {
                Debug.Log($"[BoMiniWindow Debug]: Choice node {choice.Id} is not an exit node, but there is no next element attached or it's empty default. Getting next event from random queue.");
                OnEventEnd();
                return;
            }

            // Continue to next event element.
            ShowEventElement(nextElement);
        }

        private void EmptyAllChoices()
        {
            foreach (var choiceWindow in choiceUIElements)
            {
                choiceWindow.SetEmpty();
            }
        }

        /// <summary>
        /// Windows are filled by index: with four windows and two choices, windows 0 and 1 get the
        /// choices and 2 and 3 are hidden; choices beyond the window count are not shown, and null
        /// Choices hides every window.
        /// </summary>
        private void FillChoices(BoEventElement element)
        {
            for (var i = 0; i < choiceUIElements.Count; ++i)
            {
                var choice = choiceUIElements[i];

                if ((element.Choices != null) && (element.Choices.Count > i))
                {
                    choice.Set(element.Choices[i]);
                }
                else
                {
                    choice.SetHidden();
                }
            }
        }

        /// <summary>
        /// The event's start actions run before its root card is shown.
        /// </summary>
        private void LoadStartingEvent(BoEvent boEvent)
        {
            this.currentEvent = boEvent;
            OnEventStart(boEvent);

            ShowEventElement(boEvent.RootElement, animate: false);
        }

        /// <summary>
        /// End actions run first, then both saved keys are removed together, tested only through
        /// the event key.
        /// </summary>
        private void OnEventEnd()
        {
            TemporaryStaticGameActions.Execute(currentEvent.EventEndActions);

            // Event is now done, so remove the progress.
            if (BoSaveLoadManager.Instance.SaveFile.KeyExists(CurrentEventSaveKey))
            {
                BoSaveLoadManager.Instance.SaveFile.DeleteKey(CurrentEventSaveKey);
                BoSaveLoadManager.Instance.SaveFile.DeleteKey(CurrentElementSaveKey);
            }

            // With hideOnEventEnd false the window stays on the last card after the end actions
            // have run, and is no longer saved.
            if (hideOnEventEnd)
            {
                Hide();
            }
            else
            {
                BoSaveLoadManager.Instance.UnregisterSaveableManager(this);
            }
        }

        private void OnEventStart(BoEvent newEvent)
        {
            TemporaryStaticGameActions.Execute(newEvent.EventStartActions);
        }

        #endregion Private Methods

        #region Private Fields

        /// <summary>
        /// The event key also marks that saved progress exists; Start and OnEventEnd check only
        /// this key.
        /// </summary>
        public const string CurrentEventSaveKey = "boMiniWindow.currentEvent";

        private const string CurrentElementSaveKey = "boMiniWindow.currentElement";

        // animation time to show new card
        [SerializeField]
        private float cardAnimationTime;

        [SerializeField]
        private Image eventBackPhoto;

        [SerializeField]
        private Image eventFrontPhoto;

        [SerializeField]
        private Text eventBackText;
        [SerializeField]
        private Text eventFrontText;

        [SerializeField]
        private List<BoChoiceWindow> choiceUIElements;

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Assigned by Initialize from the Manager object rather than from the inspector.
        /// </summary>
        [SerializeField]
        private IEventQueue eventQueue;

        [SerializeField]
        private BoEvent currentEvent;

        [SerializeField]
        private BoEventElement currentElement;

        /// <summary>
        /// Set by Show; true destroys the window at event end, false leaves it showing.
        /// </summary>
        bool hideOnEventEnd = true;

        [SerializeField]
        private CombatOverlayManager combatManager;

        [SerializeField]
        private List<GameObject> uiElementsToHide;
        [SerializeField]
        private GameObject mainGameObject;

        #endregion Private Fields

        #region Public Fields

        public GameObject additionalButtonsElement;

        #endregion Public Fields
}
