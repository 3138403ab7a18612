/*
 * Tracks which endings the player has unlocked and persists them as a list of localization keys.
 * At the end of a run, one ending is chosen from the unlocked ones whose conditions pass, taking
 * the highest priority and picking at random when several share it. Win shows it on the win
 * screen, and LoadWinScene loads a separate scene after choosing. Start restores saved keys by
 * exact match, and Save writes them back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TemporaryEndingsManager : SaveableManagerBase<TemporaryEndingsManager>
{
    public List<Ending> AllEndings = new List<Ending>();
    public List<Ending> AvailableEndings = new List<Ending>();

    [SerializeField]
    private GameObject winScreen;

    [SerializeField]
    private Text winText;

    [SerializeField]
    private FadingSceneLoader fadingSceneLoader;

    /// <summary>
    /// RandomizeEnding must run before SetWinLabelTexts, since the label reads Statics.Ending.
    /// </summary>
    public void Win()
    {
        Statics.GameState = GameState.WinLoseScreen;

        ManagerBase<CombatOverlayManager>.Instance.StopCombat();
        ManagerBase<BoWindow>.Instance.HideUiElements(false);
        RandomizeEnding();
        SetWinLabelTexts();
        winScreen.SetActive(true);
    }

    public void LoadWinScene()
    {
        RandomizeEnding();
        fadingSceneLoader.FadeLoadScene("DebugWin", false);
    }

    /// <summary>
    /// Keys match without regard to case, and nothing stops the same ending from being added twice.
    /// </summary>
    public void AddEnding(string key)
    {
        var ending = AllEndings.FirstOrDefault(x => x.LocalizationKey.ToLower() == key.ToLower());

        if (ending != null)
        {
            AvailableEndings.Add(ending);
        }
    }

    /// <summary>
    /// Only keys are stored; Start maps them back to Ending assets.
    /// </summary>
    public override void Save()
    {
        ES3File file = ManagerBase<BoSaveLoadManager>.Instance.SaveFile;

        file.Save("addedEndings", AvailableEndings.Select(x => x.LocalizationKey).ToList());
    }

    protected override void Start()
    {
        base.Start();

        ES3File file = ManagerBase<BoSaveLoadManager>.Instance.SaveFile;

        if (file.KeyExists("addedEndings"))
        {
            var endingKeys = file.Load<List<string>>("addedEndings");

            foreach (var endingKey in endingKeys)
            {
                // Unlike AddEnding, saved keys must match case exactly.
                var ending = AllEndings.FirstOrDefault(x => x.LocalizationKey == endingKey);

                if (ending != null)
                {
                    AvailableEndings.Add(ending);
                }
                else
                {
                    Debug.Log($"[TempEndingsManager] Error loading ending, ending not found? Name: {endingKey}");
                }
            }
        }
    }

    /// <summary>
    /// For example, passing endings with priorities 3, 3 and 1 give one of the two priority-3
    /// endings. If no ending passes, First throws InvalidOperationException.
    /// </summary>
    private void RandomizeEnding()
    {
        Statics.Ending = AvailableEndings
            .Where(x => TemporaryStaticGameActions.Check(x.Conditions))
            .GroupBy(x => x.Priority)
            .OrderByDescending(x => x.Key)
            .First()
            .ToList()
            .GetRandomElement();
    }

    private void SetWinLabelTexts()
    {
        winText.text = ManagerBase<LocalizationManager>.Instance.GetLocalizedString(Statics.Ending.LocalizationKey, false);
    }
}
