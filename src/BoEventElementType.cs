/// <summary>
/// Marks an element as either an event element or an exit element.
/// </summary>
public enum BoEventElementType
{
    EventElement,
    ExitElement
}
