/// <summary>
/// Choice contract: text, conditions and actions, plus transition, status and localized text.
/// </summary>
public interface IBlackoutChoice
{
    string text { get; set; }
    string conditions { get; set; }
    string actions { get; set; }
    
    BlackoutTransition GetTransition();
    BlackoutChoiceStatus status { get; }
    string GetLocalizedText();
}
