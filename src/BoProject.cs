/*
 * Holds the event list and a version number; the parameterless constructor starts with an empty
 * list.
 */
using System.Collections.Generic;

public class BoProject
{
    public double ProjectVersion;

    public List<BoEvent> Events;

    public BoProject()
    {
        Events = new List<BoEvent>();
    }

    public BoProject(List<BoEvent> events)
    {
        Events = events;
    }
}
