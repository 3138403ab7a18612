/*
 * Binds the options controls to Statics.SettingsState. Start waits for BoSaveLoadManager, loads
 * the saved settings or defaults, fills the difficulty list and sets each control; OnDisable
 * writes the settings back. The step methods move difficulty and volume, and the control callbacks
 * copy values in. Global audio is refreshed only after Start has finished, through the initialized
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsManager : MonoBehaviour
{
    [SerializeField] private Dropdown difficultyDropdown;
    [SerializeField] private Slider volumeSlider;
    [SerializeField] private TMP_Text volumeText;
    [SerializeField] private Toggle muteToggle;
    [SerializeField] private Toggle combatTimerToggle;

    private float previousVolume;
    private bool initialized;

    public void IncreaseDifficulty()
    {
        int newSelectedIndex = difficultyDropdown.value + 1;
        // Wraps from Hard back to Easy; this relies on the enum values being contiguous integers
        // in the option order built in Start.
        if (newSelectedIndex > (int)DifficultyLevel.Hard)
        {
            newSelectedIndex = (int)DifficultyLevel.Easy;
        }

        difficultyDropdown.value = newSelectedIndex;
        difficultyDropdown.RefreshShownValue();

        Statics.SettingsState.DifficultyLevel = (DifficultyLevel)newSelectedIndex;
    }
    public void DecreaseDifficulty()
    {
        int newSelectedIndex = difficultyDropdown.value - 1;
        if (newSelectedIndex < (int)DifficultyLevel.Easy)
        {
            // Wraps from Easy round to Hard.
            newSelectedIndex = (int)DifficultyLevel.Hard;
        }
        difficultyDropdown.value = newSelectedIndex;
        difficultyDropdown.RefreshShownValue();

        Statics.SettingsState.DifficultyLevel = (DifficultyLevel)newSelectedIndex;
    }

    public void IncreaseVolume()
    {
        float newVolume = volumeSlider.value + 0.1f;
        // Steps of 0.1 clamped to 1, e.g. 0.95 gives 1.05 and is cut to 1.
        if (newVolume > 1)
        {
            newVolume = 1;
        }

        // Setting the slider fires onValueChanged once Start has added the listener, so
        // OnVolumeChange also runs and updates the text.
        volumeSlider.value = newVolume;
        previousVolume = newVolume;

        Statics.SettingsState.Volume = newVolume;
        RefreshGlobalAudioLevel();
    }

    public void DecreaseVolume()
    {
        float newVolume = volumeSlider.value - 0.1f;
        if (newVolume < 0)
        {
            newVolume = 0;
        }

        volumeSlider.value = newVolume;
        // Keeps the last non-zero level when the slider reaches 0.
        previousVolume = newVolume == 0 ? previousVolume : newVolume;

        Statics.SettingsState.Volume = newVolume;
        RefreshGlobalAudioLevel();
    }

    public void OnDisableTimer(bool newValue)
    {
        // Reads the toggle rather than the passed value; Mute does the same.
        Statics.SettingsState.DisableCombatTimer = combatTimerToggle.isOn;
    }
    
    public void Mute(bool newValue)
    {
        Statics.SettingsState.Mute = muteToggle.isOn;
        RefreshGlobalAudioLevel();
    }

    public void OnDifficultyChange(Dropdown dropdown)
    {
        Statics.SettingsState.DifficultyLevel = (DifficultyLevel)difficultyDropdown.value;
    }

    public void OnVolumeChange(float newValue)
    {
        UpdateVolumeText();
        Statics.SettingsState.Volume = newValue;
        RefreshGlobalAudioLevel();
    }

    protected IEnumerator Start()
    {
        // Waits frame by frame until the save manager singleton exists before reading settings
        // from it.
        yield return new WaitUntil(() => BoSaveLoadManager.Instance != null);

        // A missing saved state falls back to a new SettingsState.
        Statics.SettingsState = BoSaveLoadManager.Instance.LoadSettingsState() ?? new SettingsState();

        List<Dropdown.OptionData> dropdownOptions = new List<Dropdown.OptionData>();
        difficultyDropdown.ClearOptions();
        
        // Options are added in enum order so a dropdown index casts straight to DifficultyLevel.
        foreach (var difficulty in new DifficultyLevel[] { DifficultyLevel.Easy, DifficultyLevel.Normal, DifficultyLevel.Hard })
        {
            // Keys are "diff_" plus the lowercased enum name, e.g. "diff_normal", and the text is
            // shown in upper case.
            dropdownOptions.Add(new Dropdown.OptionData() { text = LocalizationManager.Instance.GetLocalizedString($"diff_{difficulty.ToString().ToLower()}").ToUpper() });
        }
        difficultyDropdown.AddOptions(dropdownOptions);
        difficultyDropdown.value = (int)(Statics.SettingsState.DifficultyLevel);
        difficultyDropdown.RefreshShownValue();

        volumeSlider.value = Statics.SettingsState.Volume;
        // Added after the value is set, so the initial load does not go through OnVolumeChange.
        volumeSlider.onValueChanged.AddListener(this.OnVolumeChange);
        UpdateVolumeText();

        muteToggle.isOn = Statics.SettingsState.Mute;
        combatTimerToggle.isOn = Statics.SettingsState.DisableCombatTimer;

        initialized = true;
        RefreshGlobalAudioLevel();
    }

    void Update()
    {

    }

    void OnDisable()
    {
        BoSaveLoadManager.Instance.SaveSettingsState(Statics.SettingsState);
    }

    private void UpdateVolumeText()
    {
        // E.g. 0.37 shows "37%".
        volumeText.text = $"{Mathf.RoundToInt(volumeSlider.value * 100)}%";
    }

    private void RefreshGlobalAudioLevel()
    {
        // Does nothing until Start has loaded the settings.
        if(initialized)
        {
            Statics.SettingsState.RefreshGlobalAudioLevel();
        }
    }
}
