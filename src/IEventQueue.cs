/*
 * Contract for a region-scoped event queue that loads a region, returns the next event or an event
 * by id, and lets callers queue events by id. Its state can be captured and restored.
 */
using System.Collections.Generic;

public interface IEventQueue
{
    int RegionEventsExecutedCount { get; }
    
    void LoadRegion(Region region);
    BoEvent GetNextEvent();
    BoEvent GetNextEventById(string id);
    void EnqueueToExecuteNext(string id);
    void EnqueueToExecuteNowFromListWithConditionCheck(List<string> eventIds, string defaultEventId);
    /// <summary>
    /// Callers may omit unique, which then defaults to false.
    /// </summary>
    void AddToPriorityEvents(string eventId,List<string> conditions,bool unique=false);

    SerializedQueueState GetQueueState();
    void LoadState(SerializedQueueState queueState, Region currentRegion);
    
    bool IsNextEventAnDeathEvent();
    bool IsNextEventAnCampEvent();
}
