/*
 * Serves as a scene-level front for a RegionBasedQueue, forwarding every queue call to the inner
 * queue built in Awake from the inspector configuration and the game JSON text. Start restores the
 * queue from the save file when a saved state exists, and otherwise loads the region reported by
 * regionTravelManager. Save writes the state back under the same key. While enabled, it listens
 * for RegionEvents and reloads the queue when a region is loaded. With debug on, both
 * event-fetching methods also refresh an on-screen panel with the fetched event's name and
 * counters.
 */
using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This event queue is optimized for queueing events for a single region.
/// How to use it: 
///  1) Set the regionTravelManager field in the inspector;
///  2) Load game json
/// </summary>
public class BoRegionBasedEventQueueEx : SaveableManagerBase<BoRegionBasedEventQueueEx>,
    MMEventListener<RegionEvents>, IEventQueue
{



    /// <summary>
    /// Read from the inner queue, whereas AllEventsExecutedCount reads the shared static
    /// Statics.EventsExecuted.
    /// </summary>
    public int RegionEventsExecutedCount { get => eventQueue.RegionEventsExecutedCount; }
    public int AllEventsExecutedCount { get => Statics.EventsExecuted; }
    /// <summary>
    /// Created in Awake, so every forwarding member depends on Awake having run first.
    /// </summary>
    private IEventQueue eventQueue;
    [SerializeField] private EventQueueConfiguration eventQueueConfiguration;
    [SerializeField] private RegionTravelManager regionTravelManager;
    /// <summary>
    /// Must be assigned, because Awake reads its text unconditionally.
    /// </summary>
    [SerializeField] private TextAsset gameJson;
    [SerializeField] private bool debug;
    [SerializeField] private GameObject debugPanel;
    //debug part
    private TMP_Text eventNameTMP;
    private TMP_Text executedCounterTMP;
    private TMP_Text executedCounterRegionTMP;

    public void AddToPriorityEvents(string eventId, List<string> conditions, bool unique = false)
    {
        this.eventQueue.AddToPriorityEvents(eventId, conditions, unique);
    }

    public void EnqueueToExecuteNext(string id)
    {
        this.eventQueue.EnqueueToExecuteNext(id);
    }

    public void EnqueueToExecuteNowFromListWithConditionCheck(List<string> eventIds, string defaultEventId)
    {
        this.eventQueue.EnqueueToExecuteNowFromListWithConditionCheck(eventIds, defaultEventId);
    }

    public BoEvent GetNextEvent()
    {
        var nextEvent = this.eventQueue.GetNextEvent();

        if (this.debug)
        {
            RefreshDebugPanel(nextEvent);
        }

        return nextEvent;
    }

    public BoEvent GetNextEventById(string id)
    {
        var nextEvent = eventQueue.GetNextEventById(id);

        if (this.debug)
        {
            RefreshDebugPanel(nextEvent);
        }

        return nextEvent;
    }

    public bool IsNextEventAnDeathEvent()
    {
        return eventQueue.IsNextEventAnDeathEvent();
    }

    public bool IsNextEventAnCampEvent()
    {
        return eventQueue.IsNextEventAnCampEvent();
    }

    public void LoadRegion(Region region)
    {
        eventQueue.LoadRegion(region);
    }

    /// <summary>
    /// Only LoadRegion reloads the queue; other region events are ignored.
    /// </summary>
    public void OnMMEvent(RegionEvents eventType)
    {
        if (eventType.Type == RegionEventType.LoadRegion)
        {
            eventQueue.LoadRegion(eventType.Region);
        }
    }

    public override void Save()
    {
        var queueState = eventQueue.GetQueueState();
        // Uses the same key that Start checks, so on the next start a saved state takes the place
        // of a fresh region load.
        ManagerBase<BoSaveLoadManager>.Instance.SaveFile.Save<SerializedQueueState>("savedQueueState", queueState);
    }

    public SerializedQueueState GetQueueState()
    {
        return eventQueue.GetQueueState();
    }

    public void LoadState(SerializedQueueState queueState, Region currentRegion)
    {
        eventQueue.LoadState(queueState, currentRegion);
    }

    protected override void Awake()
    {
        eventQueue = new RegionBasedQueue(this.eventQueueConfiguration, gameJson.text);
        if (this.debug && debugPanel != null)
        {
            debugPanel.SetActive(true);
        }
    }

    protected override void Start()
    {
       
        base.Start();
        
        // The return below keeps LoadRegion from overwriting the restored state.
        if(ManagerBase<BoSaveLoadManager>.Instance.SaveFile.KeyExists("savedQueueState"))
        {
            eventQueue.LoadState(
                ManagerBase<BoSaveLoadManager>.Instance.SaveFile.Load<SerializedQueueState>("savedQueueState"),
                regionTravelManager.GetCurrentRegion());
            return;
        }

        eventQueue.LoadRegion(regionTravelManager.GetCurrentRegion());
    }

    private void RefreshDebugPanel(BoEvent forEvent)
    {
        // A null event leaves the panel showing the previous values; with no panel there is none.
        if (forEvent == null || debugPanel == null)
        {
            return;
        }
        // The children currentEventName, eventsExecuted and eventsExecutedRegion must each exist
        // with a TMP_Text component, or this lookup throws.
        if (eventNameTMP == null)
        {
            eventNameTMP = debugPanel.transform.Find("currentEventName").GetComponent<TMP_Text>();
            executedCounterTMP = debugPanel.transform.Find("eventsExecuted").GetComponent<TMP_Text>();
            executedCounterRegionTMP = debugPanel.transform.Find("eventsExecutedRegion").GetComponent<TMP_Text>();
        }
        eventNameTMP.text = forEvent.Name;
        executedCounterTMP.text = Statics.EventsExecuted.ToString();
        executedCounterRegionTMP.text = RegionEventsExecutedCount.ToString();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Paired with the stop in OnDisable, so a disabled manager receives no region events.
        this.MMEventStartListening<RegionEvents>();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        this.MMEventStopListening<RegionEvents>();
    }
}

/// <summary>
/// Serializable so it appears in the inspector; these values are defaults that the inspector can
/// override, and Awake passes the object to RegionBasedQueue.
/// </summary>
[System.Serializable]
public class EventQueueConfiguration
{
    public int RecentlyExecutedQueueSize = 5;
    public bool PrintDebugInfo = true;
}
