using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains a full set of events and collections.
/// </summary>
public class BlackoutProject {

    Dictionary<string, BlackoutEvent> events;
    Dictionary<string, Dictionary<int, List<IBlackoutEventQueueElement>>> queues;

    /// <summary>
    /// All events by id.
    /// </summary>
    public Dictionary<string, BlackoutEvent> Events => events;

    /// <summary>
    /// Queueing elements (groups and events) by name.
    /// </summary>
    public Dictionary<string, Dictionary<int, List<IBlackoutEventQueueElement>>> Queues => queues;

    /// <summary>
    /// Both dictionaries are kept as given, not copied.
    /// </summary>
    public BlackoutProject(Dictionary<string, BlackoutEvent> events, Dictionary<string, Dictionary<int, List<IBlackoutEventQueueElement>>> queues) {
        this.events = events;
        this.queues = queues;
    }
}
