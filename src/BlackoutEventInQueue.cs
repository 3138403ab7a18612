/// <summary>
/// Wraps one event as a queue entry with a priority and a condition script checked through
/// BlackoutScriptsBase; when useJustOnce is set, GetEvent hands the event out once, and afterwards
/// IsEmpty is true.
/// </summary>
public class BlackoutEventInQueue : IBlackoutEventQueueElement {
    private int priority;
    private BlackoutEvent blackoutEvent;
    private string conditions;
    private bool useJustOnce;

    public BlackoutEventInQueue(BlackoutEvent blackoutEvent, string conditions, int priority, bool useJustOnce) {
        this.blackoutEvent = blackoutEvent;
        this.conditions = conditions;
        this.priority = priority;
        this.useJustOnce = useJustOnce;
    }

    public int Priority => priority;

    public bool CheckConditions() => BlackoutScriptsBase.Check(conditions);

    public BlackoutEvent GetEvent() {
        if(!useJustOnce)
            return blackoutEvent;
        else
            return DropEvent();
    }

    private BlackoutEvent DropEvent() {
        BlackoutEvent ret_val = blackoutEvent;
        // Clearing the field means any later GetEvent on a use-once entry returns null.
        blackoutEvent = null;
        return ret_val;
    }

    public bool IsEmpty() {
        return blackoutEvent == null;
    }
}
