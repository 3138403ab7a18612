/*
 * Plays weather by name. A matching description with a clip sets the animator trigger of that name
 * and starts a coroutine that replays the clip every PlaySoundEachSeconds; any other name sets the
 * "stop" trigger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WeatherManager : ManagerBase<WeatherManager>
{
    [SerializeField]
    private Animator weatherAnimator;
    [SerializeField]
    private AudioManager audioManager;

    [SerializeField]
    private List<WeatherDescription> weatherDescriptions;

    private WeatherDescription currentWeather;
    private IEnumerator soundCoroutine;

    public void TriggerWeather(string name)
    {
        var weatherToTrigger = weatherDescriptions.FirstOrDefault(x => x.Name == name);

        if (weatherToTrigger != null && weatherToTrigger.AudioClip != null)
        {
            weatherAnimator.SetTrigger(name);

            if (soundCoroutine != null)
                StopCoroutine(soundCoroutine);
            currentWeather = weatherToTrigger;
            soundCoroutine = PlaySoundInDelays(name);
            StartCoroutine(soundCoroutine);
        }
        else
            weatherAnimator.SetTrigger("stop");

        // Setting currentWeather to null or to a different weather ends PlaySoundInDelays at its
        // next check.
        currentWeather = weatherToTrigger;
    }

    private IEnumerator PlaySoundInDelays(string name)
    {
        while (currentWeather != null && currentWeather.Name == name)
        {
            audioManager.Play(currentWeather.AudioClip);

            yield return new WaitForSeconds(currentWeather.PlaySoundEachSeconds);
        }
    }
}

/// <summary>
/// Listed per weather on WeatherManager; Name must equal the animator trigger that TriggerWeather
/// sets.
/// </summary>
[System.Serializable]
public class WeatherDescription
{
    public string Name;
    public AudioClip AudioClip;
    public int PlaySoundEachSeconds;
}
