using System;
using UnityEngine;

/// <summary>
/// Represent transition between events.
/// </summary>
[Serializable]
public class BlackoutTransition {

    /// <summary>
    /// Specifies whether the exit should exit the event or move to its element.
    /// </summary>
    public bool exitEvent;

    /// <summary>
    /// Next event when exit event.
    /// </summary>
    public BlackoutEvent nextEvent;

    /// <summary>
    /// Next event element when not exit event.
    /// </summary>
    public BlackoutEventElement nextElement;
    /// <summary>
    /// Empty default so Execute on a transition with no actions returns without error.
    /// </summary>
    [SerializeField] private string _actions = "";

    /// <summary>
    /// Scripts to execute on transition.
    /// </summary>
    public string actions { get => _actions; set => _actions = value; }

    /// <summary>
    /// Get next element
    /// </summary>
    /// <returns></returns>
    public BlackoutEventElement GetElement() {
        // A jump with an unresolved target event returns null rather than throwing.
        if(!exitEvent)
            return nextElement;
        else
            return nextEvent?.root;
    }

}
