using UnityEngine;

/// <summary>
/// Simple text choice.
/// </summary>
public class BlackoutChoice : IBlackoutChoice {

    /// <summary>
    /// Specifies the transition relationship when this option is selected.
    /// </summary>
    public BlackoutTransition transition;
    /// <summary>
    /// Plain backing fields so the choice can satisfy IBlackoutChoice through properties.
    /// </summary>
    private string _text;
    private string _conditions;
    private string _actions;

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
    /// Blackout scripts to execute when choosing the option.
    /// </summary>
    public string actions {
        get => _actions;
        set => _actions = value;
    }
    BlackoutChoiceStatus _status;
    /// <summary>
    /// The status of the option, loaded after the first call.
    /// </summary>
    public BlackoutChoiceStatus status => _status ?? (_status = new BlackoutChoiceStatus(this));

    /// <summary>
    /// Get transition on this option.
    /// </summary>
    /// <returns></returns>
    public BlackoutTransition GetTransition() => transition;

    /// <summary>
    /// Get localized text by text.
    /// </summary>
    /// <returns></returns>
    public string GetLocalizedText() => ManagerBase<LocalizationManager>.Instance.GetLocalizedString(_text, false);

}
