using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// A choice containing scripts which calculate transition to continue.
/// </summary>
public class BlackoutScriptedChoice : IBlackoutChoice {

    /// <summary>
    /// Potential transitions on this option.
    /// </summary>
    public Dictionary<string, BlackoutTransition> transitions;
    private string _text;
    private string _conditions;
    private string _actions;
    private string _script;

    /// <summary>
    /// Localized text to show in node.
    /// </summary>
    public string text {
        get => _text;
        set => _text = value;
    }

    /// <summary>
    /// Blackout scripts to check the choice.
    /// </summary>
    public string conditions {
        get => _conditions;
        set => _conditions = value;
    }

    /// <summary>
    /// Execute when selecting an option.
    /// </summary>
    public string actions {
        get => _actions;
        set => _actions = value;
    }

    /// <summary>
    /// Calculates the transition to move from an event.
    /// </summary>
    public string script {
        get => _script;
        set => _script = value;
    }

    private BlackoutChoiceStatus _status;

    /// <summary>
    /// The status of the option, loaded after the first call.
    /// </summary>
    public BlackoutChoiceStatus status => _status ?? (_status = new BlackoutChoiceStatus(this));

    /// <summary>
    /// Calculate the transition from the script.
    /// </summary>
    /// <returns></returns>
    public BlackoutTransition GetTransition() {
        // The script result is lower-cased, so hub labels must be lower case to match.
        var value = BlackoutScriptsBase.GetString(script);
        if(transitions.TryGetValue(value, out var transition))
            return transition;
        Debug.LogError("No key : '" + value + "' from script:\n" + script);
        // An unmatched result yields null, which callers must handle.
        return null;
    }

    /// <summary>
    /// Get localized text by text.
    /// </summary>
    /// <returns></returns>
    public string GetLocalizedText() => ManagerBase<LocalizationManager>.Instance.GetLocalizedString(_text, false);
}
