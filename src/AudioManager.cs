using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the ambient, the current card's sound, one-shots (each cuts the one before) and other
/// clips on audio sources of its own. A null clip plays nothing.
/// </summary>
public class AudioManager : ManagerBase<AudioManager>
{
    [SerializeField] private List<AudioClip> audioClips = new List<AudioClip>();
    /// <summary>
    /// Seconds the old ambient takes to fade out when an ambient changes without quickChange.
    /// </summary>
    [SerializeField] private float ambientFadeTime = 1f;

    private AudioSource ambientSource, eventSource, uniqueSource;
    private List<AudioSource> clipSources = new List<AudioSource>();
    private AudioClip previousAmbient;
    private float previousVolume, previousPitch;

    public void Play(string audioName)
    {
        Play(audioClips.FirstOrDefault(x => x.name == audioName));
    }

    public void Play(AudioClip clip, bool loop = false)
    {
        if (clip == null)
            return;

        // A source already holding the clip is reused, so a repeated clip starts over.
        var source = clipSources.FirstOrDefault(x => x.clip == clip || !x.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            clipSources.Add(source);
        }
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    public void Stop(AudioClip clip)
    {
        foreach (var source in clipSources.Where(x => x.clip == clip))
            source.Stop();
    }

    public void StopAll()
    {
        StopAllCoroutines();
        ambientSource.Stop();
        eventSource.Stop();
        uniqueSource.Stop();
        foreach (var source in clipSources)
            source.Stop();
    }

    public void PlayUnique(AudioClip clip)
    {
        PlayUnique(clip, 1f, 1f);
    }

    public void PlayUnique(AudioClip clip, float volume, float pitch)
    {
        if (clip == null)
            return;

        uniqueSource.clip = clip;
        uniqueSource.volume = volume;
        uniqueSource.pitch = pitch;
        uniqueSource.Play();
    }

    /// <summary>
    /// The ambient it replaces is kept, so PlayAmbient() can go back to it.
    /// </summary>
    public void PlayAmbient(AudioClip clip, float volume, float pitch, bool quickChange)
    {
        if (clip == null)
            return;

        previousAmbient = ambientSource.clip;
        previousVolume = ambientSource.volume;
        previousPitch = ambientSource.pitch;
        StopAllCoroutines();
        StartCoroutine(ChangeAmbient(clip, volume, pitch, quickChange));
    }

    /// <summary>
    /// Goes back to the ambient played before the last change, after combat or a search.
    /// </summary>
    public void PlayAmbient()
    {
        PlayAmbient(previousAmbient, previousVolume, previousPitch, false);
    }

    public void PlayForEvent(AudioClip clip)
    {
        if (clip == null)
            return;

        eventSource.clip = clip;
        eventSource.Play();
    }

    public void StopForEvent()
    {
        eventSource.Stop();
    }

    protected override void Awake()
    {
        base.Awake();
        ambientSource = gameObject.AddComponent<AudioSource>();
        ambientSource.loop = true;
        eventSource = gameObject.AddComponent<AudioSource>();
        uniqueSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Without quickChange a playing ambient fades out over ambientFadeTime before the new one
    /// starts.
    /// </summary>
    private IEnumerator ChangeAmbient(AudioClip clip, float volume, float pitch, bool quickChange)
    {
        float startVolume = ambientSource.volume;
        for (float time = 0; !quickChange && ambientSource.isPlaying && time < ambientFadeTime; time += Time.deltaTime)
        {
            ambientSource.volume = startVolume * (1 - time / ambientFadeTime);
            yield return null;
        }

        ambientSource.clip = clip;
        ambientSource.volume = volume;
        ambientSource.pitch = pitch;
        ambientSource.Play();
    }
}
