/*
 * Options status holding a serializable language made of name and id strings.
 */
using System;

public struct OptionsStatus
{
    public Language language;
}

[Serializable]
public struct Language
{
    public string name;
    public string id;
}
