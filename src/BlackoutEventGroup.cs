using System.Collections.Generic;

/// <summary>
/// Contains not a single event, a group of potential events with conditions and priority.
/// </summary>
public class BlackoutEventGroup : IBlackoutEventQueueElement {
    /// <summary>
    /// Event priority in the queue
    /// </summary>
    private int priority;
    /// <summary>
    /// The list is the one passed in, and with removeUsed it is shrunk in place.
    /// </summary>
    private List<BlackoutEvent> events;
    private string conditions;
    private bool removeUsed;

    /// <summary>
    /// Initiates a new event group.
    /// </summary>
    /// <param name="events">Lista zdarzeń</param>
    /// <param name="conditions">Warunek spełnienia grupy</param>
    /// <param name="priority">Priorytet</param>
    /// <param name="removeUsed">Usuwaj ze zdarzeń po użyciu</param>
    public BlackoutEventGroup(List<BlackoutEvent> events, string conditions, int priority, bool removeUsed) {
        this.events = events;
        this.conditions = conditions;
        this.priority = priority;
        this.removeUsed = removeUsed;
    }

    public int Priority => priority;

    public bool CheckConditions() => BlackoutScriptsBase.Check(conditions);

    /// <summary>
    /// Get event from event group. Remove if ever used.
    /// </summary>
    /// <returns></returns>
    public BlackoutEvent GetEvent() {
        // An empty group gives null instead of throwing in the random pick.
        if(events == null || events.Count == 0)
            return null;
        // Without removeUsed the same event can be returned repeatedly.
        if(!removeUsed)
            return events.GetRandomElement();
        else
            return DropEvent();
    }

    /// <summary>
    /// Get random event and drop from group.
    /// </summary>
    /// <returns></returns>
    private BlackoutEvent DropEvent() {
        if(events == null || events.Count == 0)
            return null;
        var ret_val = events.GetRandomElement();
        // Remove drops the first equal entry, so an event listed twice can be drawn again.
        events.Remove(ret_val);
        return ret_val;
    }

    public bool IsEmpty() {
        // Throws if the group was built with a null list, unlike GetEvent.
        return events.Count == 0;
    }
}
