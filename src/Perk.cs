/*
 * A named set of stat modifiers; saved characters get perks back by matching Name.
 */
using System.Collections.Generic;
using UnityEngine;

public class Perk : ScriptableObject
{
    public string Name;
    public List<StatModifier> StatModifiers = new List<StatModifier>();
}
