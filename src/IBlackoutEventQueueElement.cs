/// <summary>
/// Queue entry with a priority that checks conditions, yields an event and may be empty.
/// </summary>
public interface IBlackoutEventQueueElement
{
    bool CheckConditions();
    int Priority { get; }
    BlackoutEvent GetEvent();
    bool IsEmpty();
}
