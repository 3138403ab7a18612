/*
 * Animates travel and the passing of the day on the travel screen. Move adds distance, hides
 * fade-out elements and starts a coroutine that counts the distance down while advancing the
 * clock. TimePassed and SetTime move a destination time that a per-minute loop walks toward,
 * calling DayNightCycle to place the sun and moon and fade the backgrounds and clouds. The shared
 * fields metersToTravel, destinationTimeOfTheDay and cycleIsRunning let a running loop pick up new
 * distance or time instead of a second loop starting.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class TravelManager : ManagerBase<TravelManager>
{
    public List<GameObject> FadeOutElements;
    public int StartingTimeOfTheDay;

    public GameObject SunObject;
    public GameObject MoonObject;
    public GameObject TravelBackGround;

    public GameObject MountainObject;
    public GameObject RandomBackgroundStuff;

    public float FoodPerLoop = 2;
    public float EnergyPerLoop = 2;

    public int MinMinutesAfterEvent = 30;
    public int MaxMinutesAfterEvent = 90;

    public int MinRandomBgEventDelay = 5;
    public int MaxRandomBgEventDelay = 10;

    public float MetersToPixelsRatio = 500;
    public float MoveSpeedMPerHour = 6000;
    public float DefaultTravelDistance = 50;

    private float MoveSpeedPixelPerSecond { get { return MoveSpeedMPerHour * MetersToPixelsRatio / 3600; } }

    private bool consumeStaminaAndSatiety = true;

    [SerializeField]
    private List<GameObject> fadedOut = new List<GameObject>();

    public void Move(float meters, bool animate, bool consumeStats = true)
    {
        if (Statics.GameState != GameState.Game || meters == 0)
            return;

        if (meters < 0)
            meters = DefaultTravelDistance;

        if (animate)
            HideElements();

        consumeStaminaAndSatiety = consumeStats;
        Statics.DistanceInKm += meters / 1000;

        // While a trip is under way, the extra distance joins the remaining amount and the running
        // coroutine keeps counting it down, so no second coroutine starts.
        if (metersToTravel > 0)
        {
            metersToTravel += meters;
            return;
        }

        Debug.Log($"Move speed: {MoveSpeedPixelPerSecond}");

        metersToTravel += meters;

        Statics.TravelMoveSpeed = MoveSpeedPixelPerSecond;

        // With the defaults the speed is 6000 * 500 / 3600, about 833.3, so the default 50 gives
        // 0.06, which StopAfterDistanceTraveled turns into ceil(0.6) = 1 minute of clock time.
        var seconds = meters / MoveSpeedPixelPerSecond;

        StartCoroutine(StopAfterDistanceTraveled(seconds));

        travelAudioClips.PlayRandom(AudioManager.Instance);
    }

    /// <summary>
    /// Zeroing the distance ends the StopAfterDistanceTraveled loop, and the LoopDayCycle loop too
    /// unless a time target is still ahead.
    /// </summary>
    public void Stop()
    {
        metersToTravel = 0;
    }

    public void TimePassed()
    {
        // Integer Random.Range excludes the maximum, so the defaults give 30 to 89 minutes.
        TimePassed(UnityEngine.Random.Range(MinMinutesAfterEvent, MaxMinutesAfterEvent));
    }

    public void TimePassed(int minutes)
    {
        // A running loop just sees the moved destination and keeps going; a new LoopDayCycle
        // starts only when none is running.
        destinationTimeOfTheDay = currentTimeOfTheDay.AddMinutes(minutes);
        if (!cycleIsRunning)
            StartCoroutine(LoopDayCycle(timeBased: true));
    }

    public void SetTime(int hour)
    {
        // Going back in the clock wraps to the next day: from 20:00 to 6:00 it adds 10 hours.
        var minsToAdd = (hour - currentTimeOfTheDay.Hour) * 60;
        if (minsToAdd < 0)
            minsToAdd = ((24 - currentTimeOfTheDay.Hour) + hour) * 60;

        destinationTimeOfTheDay = currentTimeOfTheDay.AddMinutes(minsToAdd);
        if (!cycleIsRunning)
            StartCoroutine(LoopDayCycleTimeOnly());
    }

    public void TestCycle()
    {
        currentTimeOfTheDay = new DateTime(2018,1,1,0,0,0);
        destinationTimeOfTheDay = new DateTime(2018, 1, 1, 23, 59, 0);

        if (!cycleIsRunning)
            StartCoroutine(LoopDayCycleTimeOnly());
    }

    /// <summary>
    /// A running clock loop, a nonzero move speed or remaining distance each count as running;
    /// CombatOverlayManager polls this before starting combat.
    /// </summary>
    public bool IsRunning()
    {
        return cycleIsRunning || Statics.TravelMoveSpeed != 0 || metersToTravel > 0;
    }

    public DateTime GetCurrentTime()
    {
        return currentTimeOfTheDay;
    }

    DateTime currentTimeOfTheDay;
    DateTime destinationTimeOfTheDay;
    float metersToTravel;
    bool cycleIsRunning;

    Image travelBgImage;
    Image mountainBg;
    
    Animator randomBackgorundStuffAnimController;

    [SerializeField]
    private GameObject cloudsContainer;
    [SerializeField]
    private AudioPlayGroup travelAudioClips;

    List<ParticleSystemRenderer> cloudRenderers;

    protected override void Awake()
    {
        travelBgImage = TravelBackGround.GetComponent<Image>();
        mountainBg = MountainObject.GetComponent<Image>();
        randomBackgorundStuffAnimController = RandomBackgroundStuff.GetComponent<Animator>();
        if (cloudsContainer != null)
        {
            cloudRenderers = cloudsContainer.transform.GetComponentsInChildren<ParticleSystemRenderer>().ToList();
        }

        // Both times start equal, so no time passes until TimePassed or SetTime moves the
        // destination, and DayNightCycle places the sky at once.
        destinationTimeOfTheDay = new DateTime(2018, 1, 1, StartingTimeOfTheDay, 0, 0);
        currentTimeOfTheDay = destinationTimeOfTheDay;
        DayNightCycle();
        RandomBackgroundEvents();
    }

    private void HideElements()
    {
        // Only active elements are hidden and remembered, so ShowElements re-enables just those,
        // and a second Move during travel adds none twice.
        foreach (var elem in FadeOutElements)
            if (elem.activeSelf)
            {
                fadedOut.Add(elem);
                elem.SetActive(false);
            }
    }

    private void ShowElements()
    {
        foreach (var elem in fadedOut)
            elem.SetActive(true);
        fadedOut = new List<GameObject>();
    }

    IEnumerator StopAfterDistanceTraveled(float howLong)
    {
        TimePassed(Mathf.CeilToInt(howLong * 10));

        // Each 0.25 s tick subtracts the move speed from the remaining distance; reaching the
        // win/lose screen stops it without showing the hidden elements again.
        while (metersToTravel > 0 && Statics.GameState != GameState.WinLoseScreen)
        {
            yield return new WaitForSeconds(0.25f);
            metersToTravel -= Statics.TravelMoveSpeed;
        }

        metersToTravel = 0;
        Statics.TravelMoveSpeed = 0;        

        if (Statics.GameState != GameState.WinLoseScreen)
            ShowElements();
    }

    IEnumerator LoopDayCycle(bool timeBased = false)
    {
        cycleIsRunning = true;
        var minutesElapsed = 0;
        // Runs while a time target is ahead or distance remains, one minute per short wait, and
        // stops as soon as the state leaves Game.
        while ((timeBased && currentTimeOfTheDay < destinationTimeOfTheDay || metersToTravel > 0) 
            && Statics.GameState == GameState.Game)
        {
            DayNightCycle();
            currentTimeOfTheDay = currentTimeOfTheDay.AddMinutes(1);
            minutesElapsed++;
            yield return new WaitForSeconds(0.002f);
        }

        // Stamina and satiety change once per loop run, not per minute, following the consumeStats
        // flag of the latest Move.
        if (consumeStaminaAndSatiety)
        {
            CharactersContainer.Instance.ModifyStatForEveryone("stamina", EnergyPerLoop, StatModifierSource.Travel);
            CharactersContainer.Instance.ModifyStatForEveryone("satiety", FoodPerLoop, StatModifierSource.Travel);
        }

        cycleIsRunning = false;
    }

    IEnumerator LoopDayCycleTimeOnly()
    {
        cycleIsRunning = true;

        while (currentTimeOfTheDay < destinationTimeOfTheDay)
        {
            DayNightCycle();
            currentTimeOfTheDay = currentTimeOfTheDay.AddMinutes(1);
            yield return new WaitForSeconds(0.002f);
        }

        cycleIsRunning = false;
    }

    /// <summary>
    /// minutes is the sun's x: 0 at 12:00, 360 at 6:00, -360 at 18:00. The moon sits 720 away and
    /// peaks at midnight; from 18:00 it shifts the other way, so 20:00 gives -480 for the sun and
    /// 240 for the moon. dayAlpha is 370 - |minutes| clamped to 0..100: 7:00 gives 0.7, 9:00 gives
    /// 1, 6:00 gives 0.1.
    /// </summary>
    private void DayNightCycle()
    {
        //max position = 720 = 24 hours * 30 mins = 12 hours * 60 mins
        var minutes = 720 - currentTimeOfTheDay.Hour * 60 - currentTimeOfTheDay.Minute;

        var moonMins = minutes - 720;
        float dayAlpha = 0;

        if (currentTimeOfTheDay.Hour >= 18 && currentTimeOfTheDay.Hour <= 23)
            moonMins = minutes + 720;

        if (currentTimeOfTheDay.Hour >= 6 && currentTimeOfTheDay.Hour <= 18)
            dayAlpha = Math.Max(Math.Min((370 - Math.Abs(minutes)), 100), 0) / 100.0f;

        SunObject.transform.localPosition = new Vector3(minutes, CalculateY(minutes));
        MoonObject.transform.localPosition = new Vector3(moonMins, CalculateY(moonMins));

        travelBgImage.SetTransparency(dayAlpha);
        mountainBg.SetTransparency(dayAlpha);
        ChangeMaterialTintColorOfClouds(CalculateCloudsAlpha(dayAlpha));
    }

    /// <summary>
    /// A downward parabola peaking at 163.1 when x is 0; at x = 360 it gives about -133.
    /// </summary>
    private float CalculateY(float x)
    {
        //Shoutout to this stupid coding website that uses quadratic regression
        return -0.002285f * Mathf.Pow(x, 2) + 163.1f;
    }

    /// <summary>
    /// Maps full daylight 1 to 0.5019 and night 0 to 0.2.
    /// </summary>
    private float CalculateCloudsAlpha(float alpha)
    {
        return 0.5019f - (0.3019f * (1 - alpha));
    }

    #region Weather
    private void RandomBackgroundEvents()
    {
        StartCoroutine(TriggerBackgroundEvents());
    }

    private IEnumerator TriggerBackgroundEvents()
    {
        while (true)
        {
            // The defaults wait 5 to 9 seconds, since the maximum is excluded; each event is birds
            // or clouds with even odds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(MinRandomBgEventDelay, MaxRandomBgEventDelay));

            if (UnityEngine.Random.value > 0.5)
                randomBackgorundStuffAnimController.SetTrigger("Birds");
            else
                randomBackgorundStuffAnimController.SetTrigger("Clouds");
        }
    }
    #endregion

    private void ChangeMaterialTintColorOfClouds(float alpha)
    {
        if (cloudRenderers == null || cloudRenderers.Count == 0)
            return;

        // The first renderer's RGB is kept and applied, with the new alpha, to every cloud
        // renderer.
        var currentColor = cloudRenderers.First().material.GetColor("_TintColor");
        var newColor = new Color(currentColor.r, currentColor.g, currentColor.b, alpha);

        foreach (var renderer in cloudRenderers)
            renderer.material.SetColor("_TintColor", newColor);
    }
}
