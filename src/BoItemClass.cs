/// <summary>
/// Four item classes: Hands, Body, Charm and Fluff.
/// </summary>
public enum BoItemClass
{
    Hands,
    Body,
    Charm,
    Fluff
}
