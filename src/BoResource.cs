/*
 * Asset type whose only data is a Name string.
 */
using UnityEngine;

public class BoResource : ScriptableObject
{
    public string Name;
}
