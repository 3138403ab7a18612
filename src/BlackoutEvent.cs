using System;
using UnityEngine;

/// <summary>
/// Represents an event in the form of a tree of dependencies between its individual nodes.
/// </summary>
[Serializable]
public class BlackoutEvent {

    /// <summary>
    /// ID of an event in the system
    /// </summary>
    public string id;

    /// <summary>
    /// Display name of an event
    /// </summary>
    public string name;

    /// <summary>
    /// Folder path name
    /// </summary>
    public string path;
    /// <summary>
    /// Filled only after the whole import finishes, so it is null while events are still being
    /// built.
    /// </summary>
    public Sprite sprite;

    /// <summary>
    /// Action to be executed upon entering the event
    /// </summary>
    [TextArea] public string onEventEnter;

    /// <summary>
    /// Action to be performed when exiting the event
    /// </summary>
    [TextArea] public string onEventExit;

    /// <summary>
    /// Event node that is the root of the node tree
    /// </summary>
    public BlackoutEventElement root;

    /// <summary>
    /// All nodes in the event
    /// </summary>
    public BlackoutEventElement[] allElements;

    /// <summary>
    /// Event passing tag
    /// </summary>
    public float entranceTimePassing;
    /// <summary>
    /// Read from the event template together with entranceTimePassing.
    /// </summary>
    public float entranceDistancePassing;
}
