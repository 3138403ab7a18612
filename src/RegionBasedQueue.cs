using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Picks the next event in fixed order: ordered slot for the current count, execute-now queue,
/// priority events whose conditions pass, combat or search quota, then a random region event.
/// </summary>
public class RegionBasedQueue : IEventQueue
{
    
    protected EventQueueConfiguration configuration;
    protected BoProject boProject;

    /// <summary>
    /// Counts events taken in the current region, and is the key into orderedRegionEvents, so a
    /// slot only fires when the count lands exactly on it.
    /// </summary>
    protected int regionEventsExecutedCount;
    protected Region currentRegion;

    protected Queue<BoEvent> executeNowQueue = new Queue<BoEvent>();
    protected Queue<BoEvent> recentlyExecuted = new Queue<BoEvent>();
    protected List<BoEvent> priorityEvents = new List<BoEvent>();
    protected List<BoEvent> randomEvents = new List<BoEvent>();
    protected List<BoEvent> triggeredEvents = new List<BoEvent>();

    protected List<BoEvent> allExecuted = new List<BoEvent>();
    protected List<BoEvent> allExecutedInRegion = new List<BoEvent>();
    protected Dictionary<int, BoEvent> orderedRegionEvents = new Dictionary<int, BoEvent>();
    protected List<BoEvent> regionEvents = new List<BoEvent>();
    /// <summary>
    /// Ids already drawn into a region; it survives LoadRegion, so an event drawn for one region is
    /// never drawn again for a later one.
    /// </summary>
    protected List<string> usedEvents = new List<string>();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="configuration"></param>
    /// <param name="gameJson"></param>
    public RegionBasedQueue(EventQueueConfiguration configuration, string gameJson)
    {
        this.configuration = configuration;

        boProject = BoModelMapper.LoadFrom(gameJson);

        InitializeQueues();
    }

    /// <summary>
    /// Property to count the regionEventsExecutedCount and also set it to the statics.
    /// </summary>
    public int RegionEventsExecutedCount
    {
        get => regionEventsExecutedCount;
        private set
        {
            regionEventsExecutedCount = value;
            // Mirrored into Statics so the rest of the game reads the same per-region count.
            Statics.LocalEventsExecuted = value;
        }
    }

    /// <summary>
    /// Loads a new region
    /// </summary>
    /// <param name="region"></param>
    public virtual void LoadRegion(Region region)
    {
        this.currentRegion = region;
        // Resets the count, ordered slots, region pool and region history, but keeps priority,
        // recent and execute-now queues across regions.
        InitializeRegionQueues();
    }

    /// <summary>
    /// Takes the next event from queues and returns it
    /// </summary>
    /// <returns></returns>
    public virtual BoEvent GetNextEvent()
    {
        Debug.Log("[RegionBasedQueue Debug]: Getting next event...");
        // Execute-now and priority events neither advance the region count nor, for execute-now,
        // the global Statics count, so they can be slipped in without shifting ordered slots.
        bool shouldBeCounted = true;
        BoEvent newEvent = null;
        // Ordered slots win over everything, including a pending execute-now event.
        if (orderedRegionEvents.ContainsKey(RegionEventsExecutedCount))
        {
            Debug.Log($"[RegionBasedQueue Debug]: Found event at index {RegionEventsExecutedCount}");
            //1. Check if event is enforced by ordered region property.
            newEvent = orderedRegionEvents[RegionEventsExecutedCount];
            RegionEventsExecutedCount++;
        }
        else if (executeNowQueue.Count > 0)
        {
            Debug.Log("[BoRegionBasedEventQueue Debug]: Found event at execute now queue.");
            //2. Check if there is an event to be executed now...
            newEvent = executeNowQueue.Dequeue();
            //dont count the event...
            shouldBeCounted = false;
        }
        else if (TryGetPriorityEvent(ref newEvent))
        {
            Debug.Log($"[RegionBasedQueue Debug]: Found event at priority queue that met all the conditions.");
        }
        else if (TryGetCombatEvent(ref newEvent))
        {
            Debug.Log($"[RegionBasedQueue Debug]: Queue forced combat event.");
            RegionEventsExecutedCount++;
        }
        else if (TryGetSearchEvent(ref newEvent))
        {
            Debug.Log($"[RegionBasedQueue Debug]: Queue forced search event.");
            RegionEventsExecutedCount++;
        }
        else
        {
            Debug.Log($"[RegionBasedQueue Debug]: Getting random event.");
            //5. Get any random event...
            
            newEvent = regionEvents.Where(x =>
                TemporaryStaticGameActions.Check(x.Conditions) &&
                !recentlyExecuted.Any(y => y.Id == x.Id) &&
                (x.SubType != BoEventSubtype.Combat || !recentlyExecuted.Any(y => y.SubType == BoEventSubtype.Combat)) &&
                (x.SubType != BoEventSubtype.Search || !recentlyExecuted.Any(y => y.SubType == BoEventSubtype.Search)))
                .GetRandomElement();
            RegionEventsExecutedCount++;
        }

        if (newEvent == null)
        {
            // Reached when every source is empty or filtered out; the count has still been
            // advanced on the random path.
            Debug.Log("[RegionBasedQueue Debug]: Could not find next event... Critical error.");
        }
        else
        {
            //Remove from region queue
            regionEvents.Remove(newEvent);
            //Mark as executed!
            recentlyExecuted.Enqueue(newEvent);
            allExecuted.Add(newEvent);
            allExecutedInRegion.Add(newEvent);
            //Dequeue recently executed...
            if (recentlyExecuted.Count > configuration.RecentlyExecutedQueueSize)
            {
                recentlyExecuted.Dequeue();
            }

            if (shouldBeCounted)
            {
                Statics.EventsExecuted++;
            }
        }

        //Return new event...
        return newEvent;
    }

    /// <summary>
    /// Gets any event from the queue by it's id.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public BoEvent GetNextEventById(string id)
    {
        Debug.Log($"[RegionBasedQueue Debug]: Getting next event by id {id}");
        return boProject.Events.FirstOrDefault(x => x.Id == id);
    }

    /// <summary>
    /// Enqueue an event to be executed in the near future.
    /// </summary>
    /// <param name="id"></param>
    public void EnqueueToExecuteNext(string id)
    {
        var nextEvent = GetNextEventById(id);
        if (nextEvent != null)
        {
            executeNowQueue.Enqueue(nextEvent);
        }
        else
        {
            Debug.Log($"[RegionBasedQueue Debug]: Tried to enqueue event with id {id} but this event does not exist.");
        }
    }

    public void EnqueueToExecuteNowFromListWithConditionCheck(List<string> eventIds, string defaultEventId)
    {
        // The first event of the list, in project order, whose conditions pass and that has never
        // run; the default when none is left.
        var newEvent = boProject.Events
            .Where(x =>
                TemporaryStaticGameActions.Check(x.Conditions)
                && !allExecuted.Any(y => y.Id == x.Id)
                && eventIds.Contains(x.Id)).FirstOrDefault();
        if (newEvent == null)
        {
            newEvent = GetNextEventById(defaultEventId);
        }

        if (newEvent != null)
        {
            executeNowQueue.Enqueue(newEvent);
        }
        else
        {
            Debug.Log("[RegionBasedQueue Debug]: Could not enqueue any talk event or the default one!");
        }
    }

    /// <summary>
    /// Enqueue an event to be executed with a high priority once the other possible conditions are met.
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="conditions"></param>
    /// <param name="unique"></param>
    public void AddToPriorityEvents(string eventId, List<string> conditions, bool unique = false)
    {
        // With unique set, an event already played is not re-added.
        if (unique && allExecuted.Any(x => x.Id == eventId))
        {
            return;
        }
        var newEvent = GetNextEventById(eventId);
        if (newEvent == null)
        {
            Debug.Log($"[RegionBasedQueue Debug]: Tried to add event with id {eventId} to priority events but this event does not exist.");
            return;
        }
        // The extra conditions are appended to the shared event object from boProject, so they
        // stay on it for every later lookup of that id; one it already has is not added again.
        newEvent.Conditions.AddRange(conditions.Except(newEvent.Conditions).ToList());
        priorityEvents.Add(newEvent);
    }

    /// <summary>
    /// Reinitializes all queues
    /// </summary>
    /// <param name="region"></param>
    public void Reinitialize(Region region)
    {
        executeNowQueue = new Queue<BoEvent>();
        recentlyExecuted = new Queue<BoEvent>();
        priorityEvents = new List<BoEvent>();
        randomEvents = new List<BoEvent>();
        triggeredEvents = new List<BoEvent>();
        allExecuted = new List<BoEvent>();
        allExecutedInRegion = new List<BoEvent>();
        orderedRegionEvents = new Dictionary<int, BoEvent>();
        regionEvents = new List<BoEvent>();
        // Goes through the property so Statics is reset too.
        RegionEventsExecutedCount = 0;
        currentRegion = region;
        usedEvents = new List<string>();
        // Refills priority, random and triggered lists from the whole project, then rebuilds the
        // region pool for the given region.
        InitializeQueues();
    }

    /// <summary>
    /// Saves the current queue state to a serializeable object to be saved on disk.
    /// </summary>
    /// <returns></returns>
    public SerializedQueueState GetQueueState()
    {
        var serializedState = new SerializedQueueState()
        {
            AllExecuted = allExecuted.Select(x => x.Id).ToList(),
            AllExecutedInRegion = allExecutedInRegion.Select(x => x.Id).ToList(),
            ExecuteNowQueue = executeNowQueue.Select(x => x.Id).ToList(),
            OrderedRegionEvents = new Dictionary<int, string>(),
            PriorityEvents = priorityEvents.Select(x => x.Id).ToList(),
            RandomEvents = randomEvents.Select(x => x.Id).ToList(),
            RecentlyExecuted = recentlyExecuted.Select(x => x.Id).ToList(),
            RegionEvents = regionEvents.Select(x => x.Id).ToList(),
            RegionEventsExecutedCount = this.RegionEventsExecutedCount,
            TriggeredEvents = triggeredEvents.Select(x => x.Id).ToList(),
            UsedEvents = this.usedEvents,
        };
        foreach (var orderedRegionEvent in orderedRegionEvents)
        {
            serializedState.OrderedRegionEvents.Add(orderedRegionEvent.Key, orderedRegionEvent.Value.Id);
        }

        return serializedState;
    }

    /// <summary>
    /// Loads a queue state from a serializable object.
    /// </summary>
    /// <param name="queueState"></param>
    /// <param name="currentRegion"></param>
    public void LoadState(SerializedQueueState queueState, Region currentRegion)
    {
        // Lists are rebuilt in their saved order, so recency and queue order survive a load; ids
        // not found in the project are dropped.
        allExecuted = queueState.AllExecuted.SelectMany(id => boProject.Events.Where(x => x.Id == id)).ToList();
        allExecutedInRegion = queueState.AllExecutedInRegion.SelectMany(id => boProject.Events.Where(x => x.Id == id)).ToList();
        executeNowQueue = new Queue<BoEvent>(queueState.ExecuteNowQueue.SelectMany(id => boProject.Events.Where(x => x.Id == id)));
        priorityEvents = queueState.PriorityEvents.SelectMany(id => boProject.Events.Where(x => x.Id == id)).ToList();
        randomEvents = queueState.RandomEvents.SelectMany(id => boProject.Events.Where(x => x.Id == id)).ToList();
        recentlyExecuted = new Queue<BoEvent>(queueState.RecentlyExecuted.SelectMany(id => boProject.Events.Where(x => x.Id == id)));
        regionEvents = queueState.RegionEvents.SelectMany(id => boProject.Events.Where(x => x.Id == id)).ToList();
        RegionEventsExecutedCount = queueState.RegionEventsExecutedCount;
        triggeredEvents = queueState.TriggeredEvents.SelectMany(id => boProject.Events.Where(x => x.Id == id)).ToList();
        usedEvents = queueState.UsedEvents;
        // Replaces the slots of a region loaded before; First throws if a saved id is no longer in
        // the project.
        orderedRegionEvents = new Dictionary<int, BoEvent>();
        foreach (var orderedRegionEvent in queueState.OrderedRegionEvents)
        {
            orderedRegionEvents.Add(orderedRegionEvent.Key, boProject.Events.First(x => x.Id == orderedRegionEvent.Value));
        }

        this.currentRegion = currentRegion;
        
    }

    /// <summary>
    /// Checks if the next event is some sort of death event.
    /// </summary>
    /// <returns></returns>
    public bool IsNextEventAnDeathEvent()
    {
        // Only the head of the execute-now queue is checked, which is the event GetNextEvent
        // returns next unless an ordered slot is due.
        return executeNowQueue.Count > 0 && executeNowQueue.First().SubType == BoEventSubtype.Death;
    }

    /// <summary>
    /// Checks if the next event is some sort of camp event.
    /// </summary>
    /// <returns></returns>
    public bool IsNextEventAnCampEvent()
    {
        return executeNowQueue.Count > 0 && executeNowQueue.First().SubType == BoEventSubtype.Camp;
    }

    /// <summary>
    /// Initializes all queues
    /// </summary>
    protected virtual void InitializeQueues()
    {
        // Scenario events start as priority events and fire once their conditions pass.
        priorityEvents.AddRange(boProject.Events.Where(x => x.EventType == BoEventType.Scenario));
        randomEvents.AddRange(boProject.Events.Where(x => x.EventType == BoEventType.Random));
        triggeredEvents.AddRange(boProject.Events.Where(x => x.EventType == BoEventType.Triggered));
        InitializeRegionQueues();
    }

    /// <summary>
    /// Initializes the region queues.
    /// </summary>
    protected virtual void InitializeRegionQueues()
    {
        // Region state is cleared even when currentRegion is null, leaving an empty pool.
        RegionEventsExecutedCount = 0;
        orderedRegionEvents = new Dictionary<int, BoEvent>();
        regionEvents = new List<BoEvent>();
        allExecutedInRegion = new List<BoEvent>();
        if (currentRegion != null)
        {
            //2. Add all static events (boss, end)
            foreach (var regionRule in currentRegion.RegionProperties.RegionRules
                .Where(x => x.RegionRuleType == RegionRuleType.Static))
            {
                // Two static rules with the same ExecuteAtNumber make Add throw; First throws if
                // the event id is unknown.
                orderedRegionEvents.Add(regionRule.ExecuteAtNumber, boProject.Events.First(x => x.Id == regionRule.EventId));
            }
            
            //3. Add all special events (talk, blessing...)
            foreach (var regionRule in currentRegion.RegionProperties.RegionRules
                .Where(x => x.RegionRuleType == RegionRuleType.Random))
            {
                // Draws up to AmountOfEvents distinct events of the subtype; fewer are added once
                // the unused candidates run out.
                for (int i = regionRule.AmountOfEvents; i > 0; i--)
                {
                    var newEvent = boProject.Events.Where(x =>
                        x.SubType == regionRule.BoEventSubtype
                        && x.EventType == BoEventType.Random &&
                        (x.RegionType == currentRegion.RegionOfEvents || regionRule.IgnoreRegion)
                        && !usedEvents.Contains(x.Id)
                    ).GetRandomElement();
                    if (newEvent != null)
                    {
                        regionEvents.Add(newEvent);
                        usedEvents.Add(newEvent.Id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tries to get the next priority event
    /// </summary>
    /// <param name="boEvent"></param>
    /// <returns></returns>
    protected bool TryGetPriorityEvent(ref BoEvent boEvent)
    {
        if (priorityEvents.Count > 0)
        {
            var newPriorityEvent = priorityEvents.Where(x => TemporaryStaticGameActions.Check(x.Conditions))
                .OrderByDescending(x => x.EventPriority).FirstOrDefault();
            if (newPriorityEvent != null)
            {
                boEvent = newPriorityEvent;
                // Removed only when chosen, so a priority event waits here until its conditions
                // pass.
                priorityEvents.Remove(boEvent);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tries to get a combat event.
    /// </summary>
    /// <param name="boEvent"></param>
    /// <returns></returns>
    protected bool TryGetCombatEvent(ref BoEvent boEvent)
    {
        return LookupEventOfTypeToForce(ref boEvent, BoEventSubtype.Combat);
    }

    /// <summary>
    /// Tries to get a search event.
    /// </summary>
    /// <param name="boEvent"></param>
    /// <returns></returns>
    protected bool TryGetSearchEvent(ref BoEvent boEvent)
    {
        return LookupEventOfTypeToForce(ref boEvent, BoEventSubtype.Search);
    }

    /// <summary>
    /// Looks for a specific event to force.
    /// </summary>
    /// <param name="boEvent"></param>
    /// <param name="eventSubtype"></param>
    /// <returns></returns>
    protected bool LookupEventOfTypeToForce(ref BoEvent boEvent, BoEventSubtype eventSubtype)
    {
        // Uses the first random rule of that subtype; a static rule draws no quota.
        var forcePolicy =
                    currentRegion.RegionProperties.RegionRules.FirstOrDefault(x => x.BoEventSubtype == eventSubtype && x.RegionRuleType == RegionRuleType.Random);
        if (forcePolicy == null)
        {
            return false;
        }
        
        // Integer division; MaxEvents 20 with AmountOfEvents 4 gives a spacing of 5.
        // AmountOfEvents 0, or MaxEvents below AmountOfEvents giving 0, makes this or the next
        // line divide by zero.
        var spacing = currentRegion.RegionProperties.MaxEvents / forcePolicy.AmountOfEvents;
        // Number of events of this subtype owed so far: 12 events played with spacing 5 gives 2.
        var owedCount = allExecutedInRegion.Count() / spacing;
        // Forces one when fewer have run than owed, e.g. 1 combat out of 2 owed.
        if (allExecutedInRegion.Count(x => x.SubType == eventSubtype) < owedCount)
        {
            // The event stays in regionEvents here; GetNextEvent removes it once chosen.
            boEvent = regionEvents.FirstOrDefault(x => x.SubType == eventSubtype);
            if (boEvent == null)
            {
                Debug.LogWarning($"[RegionBasedQueue Debug]: Tried to fetch {eventSubtype} event, because it should occur now, but couldn't find any in regionEvents queue.");
                return false;
            }

            return true;
        }

        return false;
    }
}
