/*
 * Holds the queue state as event ids, filled by GetQueueState and turned back into project events
 * by LoadState.
 */
using System.Collections.Generic;

public class SerializedQueueState
{
    public List<string> ExecuteNowQueue;
    public List<string> RecentlyExecuted;
    public List<string> PriorityEvents;
    public List<string> RandomEvents;
    public List<string> TriggeredEvents;

    public List<string> AllExecuted;
    public List<string> AllExecutedInRegion;
    /// <summary>
    /// Keys are the region event counts at which each id runs; on load, an id missing from the
    /// project throws.
    /// </summary>
    public Dictionary<int, string> OrderedRegionEvents;
    public List<string> RegionEvents;
    public int RegionEventsExecutedCount;
    public List<string> UsedEvents;
}
