using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Saves and loads the run. The run is kept in one file, which ClearSave empties; the settings and
/// unlocked characters are kept in another, so a new game keeps them. The files and the registered
/// managers are shared by every copy, since scenes may reference a copy that the singleton has
/// destroyed.
/// </summary>
public class BoSaveLoadManager : MonoSingleton<BoSaveLoadManager>
{
    private const string SceneKey = "sceneName";
    private const string SettingsKey = "settingsState";
    private const string PropertiesKey = "generalGameProperties";

    /// <summary>
    /// Scenes of a run in progress, saved when the application quits in them.
    /// </summary>
    private static readonly string[] RunScenes = { "GameIntro", "Select", "Game" };

    private static readonly List<ISaveableManager> saveableManagers = new List<ISaveableManager>();
    private static string folder;
    private static ES3File saveFile, settingsFile;

    /// <summary>
    /// Opened on first use, so other objects can read it in their Awake.
    /// </summary>
    public ES3File SaveFile
    {
        get
        {
            OpenFiles();
            return saveFile;
        }
    }

    private ES3File SettingsFile
    {
        get
        {
            OpenFiles();
            return settingsFile;
        }
    }

    public void RegisterSaveableManager(ISaveableManager manager)
    {
        saveableManagers.Add(manager);
    }

    public void UnregisterSaveableManager(ISaveableManager manager)
    {
        saveableManagers.Remove(manager);
    }

    /// <summary>
    /// Writes every registered manager's state, the run state no manager owns and the active
    /// scene's name.
    /// </summary>
    public void SaveGame()
    {
        foreach (var manager in saveableManagers)
        {
            manager.Save();
        }

        SaveFile.Save("eventsExecuted", Statics.EventsExecuted);
        SaveFile.Save("localEventsExecuted", Statics.LocalEventsExecuted);
        SaveFile.Save("distanceInKm", Statics.DistanceInKm);
        SaveFile.Save("lastEventTags", Statics.LastEventTags);
        SaveFile.Save("marks", Statics.Marks);
        SaveFile.Save("globalIntProperties", Statics.GlobalIntProperties);
        SaveFile.Save("summaries", Statics.Summaries);
        SaveFile.Save(SceneKey, SceneManager.GetActiveScene().name);
        SaveFile.Sync();
    }

    /// <summary>
    /// Restores the run state and returns the name of the scene to resume in. The party in memory
    /// is forgotten, so the game scene restores it from the save in fresh copies; so is the speed
    /// of a travel under way, which does not resume.
    /// </summary>
    public string LoadSave()
    {
        Statics.CharactersRotation = new List<Character>();
        Statics.TravelMoveSpeed = 0;
        Statics.EventsExecuted = SaveFile.Load<int>("eventsExecuted");
        Statics.LocalEventsExecuted = SaveFile.Load<int>("localEventsExecuted");
        Statics.DistanceInKm = SaveFile.Load<float>("distanceInKm");
        Statics.LastEventTags = SaveFile.Load<string[]>("lastEventTags");
        Statics.Marks = SaveFile.Load<List<string>>("marks");
        Statics.GlobalIntProperties = SaveFile.Load<Dictionary<string, int>>("globalIntProperties");
        Statics.Summaries = SaveFile.Load<List<BoSummary>>("summaries");
        return SaveFile.Load<string>(SceneKey);
    }

    public bool SaveExists()
    {
        return SaveFile.KeyExists(SceneKey);
    }

    /// <summary>
    /// Forgets the run; the settings and unlocked characters stay.
    /// </summary>
    public void ClearSave()
    {
        SaveFile.Clear();
        SaveFile.Sync();
    }

    public SettingsState LoadSettingsState()
    {
        return SettingsFile.KeyExists(SettingsKey) ? SettingsFile.Load<SettingsState>(SettingsKey) : null;
    }

    public void SaveSettingsState(SettingsState settingsState)
    {
        SettingsFile.Save(SettingsKey, settingsState);
        SettingsFile.Sync();
    }

    public GeneralGameProperties LoadGeneralGameProperties()
    {
        return SettingsFile.KeyExists(PropertiesKey) ? SettingsFile.Load<GeneralGameProperties>(PropertiesKey) : new GeneralGameProperties();
    }

    public void SaveGeneralGameProperties(GeneralGameProperties properties)
    {
        SettingsFile.Save(PropertiesKey, properties);
        SettingsFile.Sync();
    }

    /// <summary>
    /// The game's first save manager reads the files afresh; the saved settings apply from the
    /// start, before the options screen has run.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (Instance == this)
        {
            folder = null;
        }
        Statics.SettingsState = LoadSettingsState() ?? Statics.SettingsState;
        Statics.SettingsState.RefreshGlobalAudioLevel();
    }

    /// <summary>
    /// Quitting during a run saves it; the menu is not saved, and quitting on the win or lose
    /// screen clears the save, so a finished run is not resumed.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (Statics.GameState == GameState.WinLoseScreen)
        {
            ClearSave();
        }
        else if (RunScenes.Contains(SceneManager.GetActiveScene().name))
        {
            SaveGame();
        }
    }

    /// <summary>
    /// The files are opened again when persistentDataPath has changed.
    /// </summary>
    private static void OpenFiles()
    {
        if (folder != Application.persistentDataPath)
        {
            folder = Application.persistentDataPath;
            saveFile = new ES3File("save.es3");
            settingsFile = new ES3File("settings.es3");
        }
    }
}
