/*
 * Holds one authored event: its type, region, uniqueness, priority and travel settings, the tree
 * of elements with its root, and the condition and action strings checked or run at its start and
 * end. Both constructors set the same defaults and differ only in whether the id is a new GUID or
 * supplied. Copy clones the settings under a new id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BoEvent : BoBase
{
    public BoEventType EventType;

    public BoEventSubtype SubType;

    public BoEventRegion RegionType;

    public bool IsUnique;

    public BoEventElement RootElement;

    public List<BoEventElement> Elements;

    public List<string> Conditions;

    public List<string> EventStartActions;

    public List<string> EventEndActions;

    public float TravelMeters;

    public bool AnimateTravel;

    public int EventPriority;

    /// <summary>
    /// Used for newly created events, which get a fresh GUID as their id; the second constructor
    /// keeps an existing id.
    /// </summary>
    public BoEvent(string name) : base(Guid.NewGuid().ToString(), name)
    {
        this.EventType = BoEventType.Random;
        this.SubType = BoEventSubtype.None;
        this.IsUnique = false;
        this.RegionType = BoEventRegion.None;

        this.RootElement = null;
        this.Elements = new List<BoEventElement>();
        this.Conditions = new List<string>();
        this.EventEndActions = new List<string>();
        this.EventStartActions = new List<string>();
        // A value of -1 is the starting value for a new event before any travel distance is set.
        this.TravelMeters = -1;
        this.AnimateTravel = true;
        this.EventPriority = 0;
    }

    public BoEvent(string id, string name) : base(id, name)
    {
        this.EventType = BoEventType.Random;
        this.SubType = BoEventSubtype.None;
        this.IsUnique = false;
        this.RegionType = BoEventRegion.None;

        this.RootElement = null;
        this.Elements = new List<BoEventElement>();
        this.Conditions = new List<string>();
        this.EventEndActions = new List<string>();
        this.EventStartActions = new List<string>();
        this.TravelMeters = -1;
        this.AnimateTravel = true;
        this.EventPriority = 0;
    }

    /// <summary>
    /// Only AnimateTravel decides the result; TravelMeters is not consulted here.
    /// </summary>
    public bool HasTravel()
    {
        return AnimateTravel;
    }

    /// <summary>
    /// The three string lists are copied with ToList, so editing the copy's lists leaves this
    /// event's lists unchanged. RootElement and Elements are not carried over, so the copy keeps
    /// the constructor's null root and empty element list.
    /// </summary>
    public override BoBase Copy(string id)
    {
        return new BoEvent(id, this.Name)
        {
            TextKey = TextKey,
            EventType = EventType,
            SubType = SubType,
            IsUnique = IsUnique,
            RegionType = RegionType,
            Conditions = Conditions.ToList(),
            EventStartActions = EventStartActions.ToList(),
            EventEndActions = EventEndActions.ToList(),
            TravelMeters = TravelMeters,
            AnimateTravel = AnimateTravel,
            EventPriority = EventPriority
        };
    }
}
