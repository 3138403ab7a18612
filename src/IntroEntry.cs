/*
 * Serializable data holding one text and one ShowsCharacters flag, with no behavior.
 */
using System;
using UnityEngine;

[Serializable]
public class IntroEntry
{
    public string Text;
    public bool ShowsCharacters;
}
