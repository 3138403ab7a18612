/*
 * Shows one full-screen cutscene prefab at a time over the main canvas and writes its name to the
 * save so it comes back after a restart. LoadCutscene finds a prefab by its GameObject name, flips
 * the main UI groups' alpha and starts FadeLoad, which places the cutscene while the screen is
 * faded. DeloadCutscene runs FadeDeload, which destroys the cutscene, clears the name and deletes
 * the saved key. The name is set before the fade starts but the instance only after it, so
 * IsInCampCutscene turns true early while DeloadCutscene does nothing until the instance exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CutscenesManager : ShowHideManagerBase<CutscenesManager>, ISaveableManager
{
    /// <summary>
    /// Compared against prefab names, so it must match the camp cutscene prefab's GameObject name
    /// exactly.
    /// </summary>
    public const string CampCustsceneName = "campCutscene";

    [SerializeField] private Canvas mainCanvas;
    [SerializeField] private FadingSceneLoader sceneLoader;
    [SerializeField] private List<GameObject> cutscenesPrefabs;
    [SerializeField] private List<CanvasGroup> uiElementsToHide;
    [SerializeField] private GameObject charactersObj;

    private GameObject currentCutscene;
    private string currentCutsceneName;

    public bool IsInCampCutscene()
    {
        return this.currentCutsceneName == CutscenesManager.CampCustsceneName;
    }

    /// <summary>
    /// disableUiForSeconds is how long, after the fade-out, the cutscene stays on the "Resources"
    /// layer above the rest while the main UI stays flipped.
    /// </summary>
    public void LoadCutscene(string sceneName, int disableUiForSeconds, bool showBoWindowAfterDelay = true)
    {
        // Hotfix camp cutscene - always showing, even after entering gameplay from camp
        if(this.currentCutsceneName == sceneName)
        {
            Debug.Log("Skipping loading of already loaded cutscene - hotfixes camp event.");
            return;
        }
        
        var prefabCutscene = cutscenesPrefabs.FirstOrDefault(x => x.name == sceneName);
        if(prefabCutscene != null)
        {
            // First of two toggles; FadeLoad toggles again at its end, so the two flips cancel out
            // (1 -> 0 -> 1).
            ToggleMainUi();
            charactersObj.SetActive(false);
            BoWindow.Instance.HideUiElements(true);
            // Set now, before the coroutine, so a repeat call with the same name during the fade
            // is skipped by the check above.
            this.currentCutsceneName = sceneName;
            StartCoroutine(FadeLoad(prefabCutscene, disableUiForSeconds, showBoWindowAfterDelay));
        }
        else
        {
            Debug.Log($"Warning, could not load cutscene {sceneName}");
        }
    }

    public void DeloadCutscene(bool showBoWindowAfterDelay = false)
    {
        if (this.currentCutscene != null)
        {
            CharactersContainer.Instance.CloseAllCharacterWindows();
            
            StartCoroutine(FadeDeload(showBoWindowAfterDelay));
        }
    }

    public void Save()
    {
        // Only a shown cutscene is stored; deloading one deletes the key through ClearState.
        if (!string.IsNullOrEmpty(this.currentCutsceneName))
        {
            BoSaveLoadManager.Instance.SaveFile.Save("cutscenesState", this.currentCutsceneName);
        }
    }

    /// <summary>
    /// Restores without a fade and goes straight onto the lower "Functional" layer at order -1;
    /// ToggleMainUi is not called here, so the main UI keeps its alpha.
    /// </summary>
    public void LoadState()
    {
        var saveState = BoSaveLoadManager.Instance.SaveFile.Load<string>("cutscenesState");
        if (!string.IsNullOrEmpty(saveState))
        {
            var prefabCutscene = cutscenesPrefabs.FirstOrDefault(x => x.name == saveState);
            if (prefabCutscene != null)
            {
                HideElements();
                BoWindow.Instance.HideUiElements(false);
                currentCutscene = Instantiate(prefabCutscene);
                currentCutscene.transform.SetParent(mainCanvas.transform, false);
                currentCutscene.GetComponent<Canvas>().sortingLayerID = SortingLayer.NameToID("Functional");
                currentCutscene.GetComponent<Canvas>().sortingOrder = -1;

                this.currentCutsceneName = saveState;
            }
            else
            {
                Debug.LogError($"[CutscenesManager] Could not load saved state {saveState}");
            }
        }
    }

    public void ClearState()
    {
        BoSaveLoadManager.Instance.SaveFile.DeleteKey("cutscenesState");
    }

    protected override void Start()
    {
        BoSaveLoadManager.Instance.RegisterSaveableManager(this);

        // FadeDeload deletes this key, so after a deload the next Start restores nothing.
        if(BoSaveLoadManager.Instance.SaveFile.KeyExists("cutscenesState"))
        {
            LoadState();
        }
    }

    private IEnumerator FadeLoad(GameObject cutscenePrefab, int delay, bool showBoWindowAfterDelay)
    {
        sceneLoader.FadeIn();
        // Waits the loader's fade time so the cutscene is swapped in while the screen is covered.
        yield return new WaitForSeconds(sceneLoader.FadeSpeed);

        charactersObj.SetActive(true);
        
        HideElements();
        currentCutscene = Instantiate(cutscenePrefab);
        currentCutscene.transform.SetParent(mainCanvas.transform, false);
        // Order 2 on "Resources" during the delay; it is moved below the rest at the end.
        currentCutscene.GetComponent<Canvas>().sortingLayerID = SortingLayer.NameToID("Resources");
        currentCutscene.GetComponent<Canvas>().sortingOrder = 2;

        // When BoWindow is not shown later, an extra 0.25 s passes before HideUiElements(false).
        if (!showBoWindowAfterDelay)
        {
            yield return new WaitForSeconds(0.25f);
        }

        BoWindow.Instance.HideUiElements(false);

        sceneLoader.FadeOut();
        // Whole seconds, e.g. 3 keeps the cutscene on top and the main UI flipped for 3 s after
        // the fade-out.
        yield return new WaitForSeconds(delay);

        currentCutscene.GetComponent<Canvas>().sortingLayerID = SortingLayer.NameToID("Functional");
        currentCutscene.GetComponent<Canvas>().sortingOrder = -1;
        ToggleMainUi();

        if (showBoWindowAfterDelay)
        {
            BoWindow.Instance.ShowUiElements(true);
        }
    }

    private IEnumerator FadeDeload(bool showBoWindowAfterDelay)
    {
        sceneLoader.FadeIn();
        yield return new WaitForSeconds(sceneLoader.FadeSpeed);

        ShowElements();
        Destroy(currentCutscene);

        if (showBoWindowAfterDelay)
        {
            BoWindow.Instance.ShowUiElements(true);
        }
        
        currentCutscene = null;
        this.currentCutsceneName = null;
        sceneLoader.FadeOut();

        // Without this, the key from an earlier Save would bring the cutscene back on the next
        // Start, since Save writes nothing while the name is null.
        ClearState();
    }

    private void ToggleMainUi()
    {
        foreach (var item in uiElementsToHide)
        {
            // Flips each group between 0 and 1, e.g. 1 becomes 0; a group at 0.4 would become 0.6.
            item.alpha = 1 - item.alpha;
        }
    }

    void OnDisable()
    {
        BoSaveLoadManager.Instance.UnregisterSaveableManager(this);
    }
}
