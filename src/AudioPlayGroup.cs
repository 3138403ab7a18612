using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to collect audios to play randomly.
/// </summary>
[CreateAssetMenu(fileName = "New AudioPlayGroup", menuName = "BridaTor/AudioPlayGroup")]
public class AudioPlayGroup : ScriptableObject {

    /// <summary>
    /// Audiofiles which can be played.
    /// </summary>
    public List<AudioClip> AudioClips;

    /// <summary>
    /// The type of group that determines how the audio will be played.
    /// </summary>
    public AudioPlayGroupType AudioPlayGroupType;

    /// <summary>
    /// Plays audio in the quick mode which changes ambient. Works only for ambients.
    /// </summary>
    public bool QuickChange;

    /// <summary>
    /// Minimal volume to choose.
    /// </summary>
    public float VolumeMin = 1;

    /// <summary>
    /// Maximal volume to choose.
    /// </summary>
    public float VolumeMax = 1;

    /// <summary>
    /// Minimal pitch to choose.
    /// </summary>
    public float PitchMin = 1;

    /// <summary>
    /// Maximal pitch to choose.
    /// </summary>
    public float PitchMax = 1;

    /// <summary>
    /// Play random audio file from group.
    /// </summary>
    public void PlayRandom(AudioManager audioManager) {
        switch(AudioPlayGroupType) {
        case AudioPlayGroupType.Ambient:
            // Random.Range with floats includes both ends; equal minimum and maximum, as with the
            // default 1, give a fixed value.
            audioManager.PlayAmbient(AudioClips.GetRandomElement(), Random.Range(VolumeMin, VolumeMax), Random.Range(PitchMin, PitchMax), QuickChange);
            break;
        default:
            // Every type other than Ambient plays as a unique sound, and QuickChange is ignored
            // there.
            audioManager.PlayUnique(AudioClips.GetRandomElement(), Random.Range(VolumeMin, VolumeMax), Random.Range(PitchMin, PitchMax));
            break;
        }
    }
}
