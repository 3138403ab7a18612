/*
 * Asset for one dialog: its name, type, the characters it needs alive and its ordered entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScriptedDialog : ScriptableObject
{
    public string Name;
    public DialogType DialogType;
    public List<string> RequiredCharacters = new List<string>();
    public List<DialogEntry> Entries = new List<DialogEntry>();
}
