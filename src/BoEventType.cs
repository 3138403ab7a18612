/// <summary>
/// Three event kinds: Random, Scenario and Triggered.
/// </summary>
public enum BoEventType
{
    Random,
    Scenario,
    Triggered
}
