/*
 * Starts, stops, saves and restores house searches. StartSearch finds a house prefab by
 * case-insensitive name. Behind a screen fade, it destroys any current house, then instantiates
 * the new one under the main canvas and calls House.Setup; StopSearch fades the house out again.
 * The saved search lives under the searchSaveState key: Save writes House.GetSaveState there,
 * Start restores it if present, and every deload deletes it. The public tuning fields are read by
 * House and Room for danger amounts and door rolls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SearchManager : ShowHideManagerBase<SearchManager>, ISaveableManager
{
    [SerializeField]
    private Canvas mainCanvas;

    [SerializeField]
    private FadingSceneLoader sceneLoader;

    [SerializeField]
    private List<GameObject> housePrefabs;

    private GameObject currentHouse;

    /// <summary>
    /// House adds this each second once danger is at 80 or more.
    /// </summary>
    public float DangerPerSecond = 2.0f;
    public float ClosedDoorChance = 0.5f;
    public float LockedDoorChance = 0.5f;

    public float ForceOpenMultiplier = 2.0f;
    public float CrowbarOpenMultiplier = 1.5f;

    /// <summary>
    /// Danger per door or search, indexed by difficulty minus one; the last value covers higher
    /// difficulties.
    /// </summary>
    public List<float> DangerPerLevel = new List<float>() { 10.0f, 15.0f, 20.0f };

    public AudioPlayGroup SearchAmbients;
    public AudioPlayGroup ForceDoorOpenedClips;
    public AudioPlayGroup TinkerDoorOpenedClips;

    public void StartSearch(string houseName, int difficulty, int minimumRooms)
    {
        GameObject housePrefab = housePrefabs.FirstOrDefault(x => x.name.ToLower() == houseName.ToLower());
        if (housePrefab != null)
        {
            ManagerBase<AudioManager>.Instance.StopForEvent();
            if (currentHouse != null)
            {
                // When a house is already open, the old one is fully faded out and destroyed
                // before the new one loads.
                StartCoroutine(FadeDeloadAndLoad(housePrefab, difficulty, minimumRooms));
            }
            else
            {
                StartCoroutine(FadeLoad(housePrefab, difficulty, minimumRooms));
            }
            SearchAmbients.PlayRandom(ManagerBase<AudioManager>.Instance);
        }
        else
        {
            Debug.Log("Warning, could not load house " + houseName);
        }
    }

    public void StopSearch()
    {
        if (currentHouse != null)
        {
            ManagerBase<CharactersContainer>.Instance.CloseAllCharacterWindows();
            // An empty id means no event window opens after leaving.
            StartCoroutine(FadeDeload(""));
            ManagerBase<AudioManager>.Instance.PlayAmbient();
        }
    }

    public void ShowMiniWindow()
    {
    }

    public void Save()
    {
        if (currentHouse != null)
        {
            ManagerBase<BoSaveLoadManager>.Instance.SaveFile.Save<SearchSaveState>("searchSaveState", currentHouse.GetComponent<House>().GetSaveState());
        }
    }

    public void LoadState()
    {
        SearchSaveState saveState = ManagerBase<BoSaveLoadManager>.Instance.SaveFile.Load<SearchSaveState>("searchSaveState");
        // Unlike StartSearch, this match is exact and case-sensitive, using the name stored by
        // GetSaveState.
        GameObject housePrefab = housePrefabs.FirstOrDefault(x => x.name == saveState.HousePrefabName);
        if (housePrefab != null)
        {
            currentHouse = Instantiate(housePrefab, mainCanvas.transform, false);
            currentHouse.GetComponent<House>().Setup(saveState);
            ManagerBase<BoWindow>.Instance.HideUiElements(false);
            HideElements();
        }
        else
        {
            Debug.LogError("[SearchManager] Could not find house prefab when loading by name: " + saveState.HousePrefabName);
        }
    }

    public void ClearState()
    {
        ManagerBase<BoSaveLoadManager>.Instance.SaveFile.DeleteKey("searchSaveState");
    }

    protected override void Start()
    {
        ManagerBase<BoSaveLoadManager>.Instance.RegisterSaveableManager(this);
        if (ManagerBase<BoSaveLoadManager>.Instance.SaveFile.KeyExists("searchSaveState"))
        {
            LoadState();
        }
    }

    private IEnumerator FadeLoad(GameObject housePrefab, int difficulty, int minimumRooms)
    {
        sceneLoader.FadeIn();
        // The house is swapped in only after waiting FadeSpeed seconds, while the fade covers the
        // screen.
        yield return new WaitForSeconds(sceneLoader.FadeSpeed);
        currentHouse = Instantiate(housePrefab, mainCanvas.transform, false);
        currentHouse.GetComponent<House>().Setup(difficulty, minimumRooms);
        ManagerBase<BoWindow>.Instance.HideUiElements(false);
        HideElements();
        sceneLoader.FadeOut();
    }

    private IEnumerator FadeDeload(string eventToLoadId = "")
    {
        sceneLoader.FadeIn();
        yield return new WaitForSeconds(sceneLoader.FadeSpeed);
        Destroy(currentHouse);
        currentHouse = null;
        if (!string.IsNullOrEmpty(eventToLoadId))
        {
            ManagerBase<BoWindow>.Instance.LoadEventOnDemand(eventToLoadId);
        }
        ManagerBase<BoWindow>.Instance.ShowUiElements(true);
        ShowElements();
        sceneLoader.FadeOut();
        // Deleting the saved search here stops Start from restoring a closed search on the next
        // run.
        ClearState();
    }

    private IEnumerator FadeDeloadAndLoad(GameObject housePrefab, int difficulty, int minimumRooms)
    {
        // Yielding each coroutine in turn makes the load wait until the deload has finished.
        yield return FadeDeload();
        yield return FadeLoad(housePrefab, difficulty, minimumRooms);
    }

    private void OnDisable()
    {
        ManagerBase<BoSaveLoadManager>.Instance.UnregisterSaveableManager(this);
    }
}
