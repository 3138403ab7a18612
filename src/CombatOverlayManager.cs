/*
 * Runs a timed combat mode over the event window's choices. Starting shows the overlay, plays
 * heartbeat audio and subscribes to choice clicks. Unless the timer is disabled in settings, it
 * also starts a countdown that shrinks the time bar and dims every clickable choice but the last,
 * and when time runs out it force-clicks that last choice. Any choice click restarts the
 * countdown. StopCombat undoes all of this and clears the saved state, while Save and Start
 * persist and resume combat.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CombatOverlayManager : SaveableManagerBase<CombatOverlayManager>
{
    [SerializeField]
    private GameObject combatOverlay;
    [SerializeField]
    private Image timebarImage;
    [SerializeField]
    private Image timebarBorderImage;
    [SerializeField]
    private float minimumDisabledPercentage = 0.3f;
    [SerializeField]
    private float timeTicks = 0.25f;
    [SerializeField]
    private AudioSource combatAudio;
    [SerializeField]
    private AudioPlayGroup dangerClip;
    [SerializeField]
    private AudioClip hearthbeatClip;
    [SerializeField]
    private AudioClip dynamicCombatClip;
    [SerializeField]
    private Color disabledChoiceColor;
    [SerializeField]
    private TravelManager travelManager;
    [SerializeField]
    private AudioManager audioManager;

    private int waitTimeMs = 2000;
    private int currentWaitTimeMs = 2000;

    /// <summary>
    /// Shared by the travel wait and the countdown, so StartCombat, StopCombat and a choice click
    /// each stop whichever of the two is current.
    /// </summary>
    private IEnumerator coroutine;

    private bool combatEnabled;

    private List<BoChoiceWindow> currentChoiceElements;

    public void StartCombat(int forSeconds)
    {
        if (combatEnabled)
        {
            Debug.Log("Event wanted to start combat, but it's already running!");
            return;
        }

        // Combat waits until travel and the clock stop, then tries again; StopCombat ends the wait.
        if (travelManager != null && travelManager.IsRunning())
        {
            StartCoroutine(coroutine = WaitForTravelToEnd(forSeconds));
            return;
        }

        if (coroutine != null)
            StopCoroutine(coroutine);

        AttachToChoiceElements();

        // The wait is counted in units of timeTicks*100 per tick: with timeTicks 0.25, each 0.25 s
        // tick removes 25, so 10 seconds gives 1000 and lasts about ten real seconds.
        waitTimeMs = forSeconds * 100;
        currentWaitTimeMs = waitTimeMs;

        combatOverlay.SetActive(true);
        combatAudio.clip = hearthbeatClip;
        combatAudio.Play();
        dangerClip.PlayRandom(audioManager);
        combatEnabled = true;

        if (!Statics.SettingsState.DisableCombatTimer)
        {
            ShowTimebar();
            StartTimer();
        }
    }

    public void StopCombat()
    {
        combatEnabled = false;

        // Detaching must come before the cache is cleared, because DetachFromChoiceElements reads
        // the cached list; clearing it lets the next combat look up the current window's choices
        // again.
        DetachFromChoiceElements();
        currentChoiceElements = null;

        if (coroutine != null)
            StopCoroutine(coroutine);

        combatOverlay.SetActive(false);
        HideTimebar();
        combatAudio.Stop();
        audioManager.PlayAmbient();

        ClearSave();
    }

    public void ShowTimebar()
    {
        if (combatEnabled && !Statics.SettingsState.DisableCombatTimer)
        {
            timebarBorderImage.gameObject.SetActive(true);
            timebarImage.gameObject.SetActive(true);
        }
    }

    public void HideTimebar()
    {
        timebarBorderImage.gameObject.SetActive(false);
        timebarImage.gameObject.SetActive(false);
    }

    public void IncreaseDanger()
    {
        combatAudio.Stop();
        combatAudio.clip = dynamicCombatClip;
        combatAudio.Play();
    }

    public void DecreaseDanger()
    {
        combatAudio.Stop();
        combatAudio.clip = hearthbeatClip;
        combatAudio.Play();
    }

    /// <summary>
    /// Stores the full wait rather than the time left, so a resumed combat restarts its countdown
    /// from the top.
    /// </summary>
    public override void Save()
    {
        BoSaveLoadManager.Instance.SaveFile.Save<bool>("combatEnabled", combatEnabled);
        BoSaveLoadManager.Instance.SaveFile.Save<int>("waitTimeMs", waitTimeMs);
    }

    private List<BoChoiceWindow> GetChoiceUiElements()
    {
        // The list is cached for the whole combat, and a mini window present in the scene takes
        // priority over the main window.
        if (currentChoiceElements == null)
        {
            var existingMiniWindow = FindObjectOfType<BoMiniWindow>();
            if (existingMiniWindow != null)
            {
                currentChoiceElements = existingMiniWindow.ChoiceUiElements.ToList();
            }
            else
            {
                currentChoiceElements = ManagerBase<BoWindow>.Instance.ChoiceUiElements.ToList();
            }
        }

        return currentChoiceElements;
    }

    private void AttachToChoiceElements()
    {
        //Listen to user clicks to reset the timer
        foreach (var elem in GetChoiceUiElements())
            elem.OnClick += CombatOnChoiceClick;
    }

    private void DetachFromChoiceElements()
    {
        foreach (var elem in GetChoiceUiElements())
            elem.OnClick -= CombatOnChoiceClick;
    }

    private void StartTimer()
    {
        if (combatEnabled)
        {
            ResizeImage(1);
            coroutine = AutoSelectChoice();

            StartCoroutine(coroutine);
        }
    }

    private IEnumerator AutoSelectChoice()
    {
        // With waitTimeMs 1000 and 25 per tick, the value reaches 0 after 40 ticks and the loop
        // still runs once more, ending at -25 after about 10.25 seconds.
        while (currentWaitTimeMs >= 0)
        {
            yield return new WaitForSeconds(timeTicks);

            currentWaitTimeMs -= Mathf.FloorToInt(timeTicks * 100);

            // Rounded to two decimals; for example, 900 of 1000 gives 0.9 for both the bar width
            // and the dimming.
            var percent = System.Math.Round((float)currentWaitTimeMs / waitTimeMs, 2);
            ResizeImage((float)percent);
            ColorChoices((float)percent);
        }

        if (combatEnabled)
        {
            //Select the last choice
            var lastChoice = GetChoiceUiElements().Where(x => x.gameObject.activeSelf && x.IsClickable).Last();
            lastChoice.ForceClick();
        }
    }

    IEnumerator WaitForTravelToEnd(int forSeconds)
    {
        while (travelManager.IsRunning())
            yield return new WaitForSeconds(0.25f);

        StartCombat(forSeconds);
    }
    #region Event handlers

    private void CombatOnChoiceClick(BoEventElementChoice choice)
    {
        if (combatEnabled && !Statics.SettingsState.DisableCombatTimer)
        {
            // The countdown restarts from the full wait, but StartTimer does not show the bar
            // again, so it stays hidden until ShowTimebar is called.
            HideTimebar();

            if (coroutine != null)
                StopCoroutine(coroutine);

            currentWaitTimeMs = waitTimeMs;
            StartTimer();
        }
    }

    private void ResizeImage(float percent)
    {
        timebarImage.transform.localScale = new Vector3(percent, 1, 1);
    }

    private void ColorChoices(float percent)
    {
        // The tint factor never drops below minimumDisabledPercentage: with 0.3 and a white
        // disabled colour, the tint stays at or above (0.3, 0.3, 0.3), and the three-argument
        // Color has alpha 1.
        percent = percent < minimumDisabledPercentage ? minimumDisabledPercentage : percent;

        var choiceItems = GetChoiceUiElements().Where(x => x.gameObject.activeSelf && x.IsClickable).ToList();

        // With a single clickable choice, nothing is dimmed.
        if (choiceItems.Count > 1)
        {
            //Don't apply this to the last option
            choiceItems.Remove(choiceItems.Last());

            var tint = new Color(disabledChoiceColor.r * percent, disabledChoiceColor.g * percent, disabledChoiceColor.b * percent);

            foreach (var choice in choiceItems)
            {
                choice.GetComponent<Image>().color = tint;
                choice.SpecialPortrait.color = tint;
            }
        }
    }
    #endregion

    protected override void Start()
    {
        base.Start();

        //Load save file

        if (BoSaveLoadManager.Instance.SaveFile.KeyExists("combatEnabled") && BoSaveLoadManager.Instance.SaveFile.Load<bool>("combatEnabled"))
            StartCombat(BoSaveLoadManager.Instance.SaveFile.Load<int>("waitTimeMs") / 100);
    }

    private void ClearSave()
    {
        BoSaveLoadManager.Instance.SaveFile.DeleteKey("combatEnabled");
        BoSaveLoadManager.Instance.SaveFile.DeleteKey("waitTimeMs");
    }
}
