using System;
using UnityEngine;

/// <summary>
/// One line of a dialog: who says it, its text key and how long it stays before the next line.
/// </summary>
[Serializable]
public class DialogEntry
{
    public string CharacterName;
    public string TextKey;
    public AudioClip Voicover;

    [SerializeField] private float delayInSeconds = 3f;

    public string LocalizedText { get { return ManagerBase<LocalizationManager>.Instance.GetLocalizedString(TextKey); } }

    public float GetDelayInSeconds()
    {
        return delayInSeconds;
    }
}
