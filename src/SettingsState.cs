using System;
using UnityEngine;

/// <summary>
/// Options kept apart from the run, so a new game keeps them.
/// </summary>
[Serializable]
public class SettingsState
{
    public DifficultyLevel DifficultyLevel;
    public float Volume = 1f;
    public bool Mute;
    public bool DisableCombatTimer;

    /// <summary>
    /// Sets the global volume: 0 when muted, else Volume.
    /// </summary>
    public void RefreshGlobalAudioLevel()
    {
        AudioListener.volume = Mute ? 0 : Volume;
    }
}
