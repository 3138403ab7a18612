using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a node within an event, through the options to which transitions can be made to other or the same node.
/// </summary>
[Serializable]
public class BlackoutEventElement {
    /// <summary>
    /// ID in the system
    /// </summary>
    public string id;
    /// <summary>
    /// Name of an item displayed in the database preview
    /// </summary>
    public string name;
    /// <summary>
    /// Text that will be localized within the node
    /// </summary>
    public string text;

    /// <summary>
    /// Folder path name
    /// </summary>
    public string path;
    /// <summary>
    /// Null when the node has no preview asset or the asset is not found.
    /// </summary>
    public Sprite image;

    /// <summary>
    /// Null when no sound is assigned or it cannot be loaded.
    /// </summary>
    public AudioClip audio;
    /// <summary>
    /// Null until bound; a list, even an empty one, marks the node as already processed during import.
    /// </summary>
    public List<IBlackoutChoice> choices;

    /// <summary>
    /// Event to which the node is bound
    /// </summary>
    public BlackoutEvent parentEvent;

    /// <summary>
    /// Localized text of the node
    /// </summary>
    /// <returns>Localized text</returns>
    public string GetLocalizedText() =>
        ManagerBase<LocalizationManager>.Instance.GetLocalizedString(text, false);
}
