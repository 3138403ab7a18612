/*
 * Serves the game's events to callers one at a time, using the event table and the priority-keyed
 * queue that Awake imports from a serialized model and selects by queueId. GetNextEvent first
 * drains events pushed by AddEventToExecuteFast, in first-in first-out order. Only when none are
 * waiting does it search the priority lists, from maxPriority down to 0, via TryToGetEvent.
 * AddEventForFuture adds wrapped events to those lists at runtime. The static Instance refers to
 * the most recently awakened component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.Serialization;

public class BlackoutEventQueue : MonoBehaviour
{
    private static BlackoutEventQueue instance;
    [SerializeField]
    private TextAsset gameModel;
    [SerializeField]
    private string queueId;
    [SerializeField]
    private int maxPriority = 0;

    private BlackoutProject project;

    private Dictionary<string, BlackoutEvent> events;
    private Dictionary<int, List<IBlackoutEventQueueElement>> eventQueue;
    private Queue<BlackoutEvent> fastExecutionQueue;

    public static BlackoutEventQueue Instance
    {
        get
        {
            if(instance == null)
            {
                Debug.LogError("Ni ma BlackoutEventQueue, a ktoś to chce! Ale checa, rzekła świeca...");
            }
            return instance;
        }
    }

    void Awake()
    {
        Statics.Reset();
        instance = this;
        fastExecutionQueue = new Queue<BlackoutEvent>();
        project = ADImportUtility.Import(gameModel.text);
        events = project.Events;
        // The Dictionary indexer throws if queueId is not a key in the imported queues.
        eventQueue = project.Queues[queueId];
    }

    void OnDestroy()
    {
        // The check keeps a newer instance's reference when an older one is destroyed.
        if (instance == this)
        {
            instance = null;
        }
    }

    public BlackoutEvent GetNextEvent()
    {
        if (fastExecutionQueue.Count > 0)
            return fastExecutionQueue.Dequeue();

        BlackoutEvent nextEvent = null;
        // The iterator step calls TryToGetEvent before decrementing, so maxPriority 2 tries 2,
        // then 1, then 0, stopping at the first non-null result. A negative maxPriority tries
        // nothing.
        for (var i = maxPriority; nextEvent == null && i >= 0; nextEvent = TryToGetEvent(i), i--) ;

        if (nextEvent == null)
        {
            Debug.LogError("No more Events in queue!");
        }

        return nextEvent;
    }

    public void AddEventForFuture(string eventId, int priority = 0, string conditions = "", bool useOnce = true)
    {
        if (!events.ContainsKey(eventId))
        {
            Debug.LogError("No event with id: " + eventId);
            return;
        }
        // Priority is used both for the element and as its list key, creating the list on first
        // use.
        BlackoutEventInQueue queueElement = new BlackoutEventInQueue(events[eventId], conditions, priority, useOnce);
        if (!eventQueue.ContainsKey(priority))
        {
            eventQueue[priority] = new List<IBlackoutEventQueueElement>();
        }
        eventQueue[priority].Add(queueElement);
    }

    public void AddEventToExecuteFast(string eventId)
    {
        if (!events.ContainsKey(eventId))
        {
            Debug.LogError("Can't execute fast - no event: " + eventId);
            return;
        }
        fastExecutionQueue.Enqueue(events[eventId]);
    }

    BlackoutEvent TryToGetEvent(int priority)
    {
        List<IBlackoutEventQueueElement> queue = null;
        if (eventQueue.TryGetValue(priority, out queue))
        {
            // Elements count as candidates only if they are not empty and their conditions pass.
            // One candidate is then chosen through GetRandomElement.
            var validEvents = queue.Where(element => !element.IsEmpty() && element.CheckConditions());
            if (validEvents.Count() > 0)
            {
                return validEvents.GetRandomElement().GetEvent();
            }
        }

        return null;
    }
}
