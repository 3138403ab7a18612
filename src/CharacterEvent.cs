/*
 * A character and what happened to it; Trigger builds one and raises it to MMEventManager
 * listeners.
 */
using MoreMountains.Tools;

public struct CharacterEvent
{
    public CharacterEventType CharacterEventType;
    public Character Character;

    public static void Trigger(CharacterEventType characterEventType, Character character, string reason)
    {
        MMEventManager.TriggerEvent(new CharacterEvent { CharacterEventType = characterEventType, Character = character });
    }
}
