/*
 * Contract for a panel bound to a character that raises portrait-click events.
 */
using System;
using UnityEngine;

public interface ICharacterPanelController
{
    Character Character { get; set; }
    event Action<Character> OnPortraitClickEvent;
    GameObject GameObject {get;}
}
