/*
 * Main menu buttons: a new game resets static state and the save before fading to "GameIntro",
 * Continue loads the save and fades to the scene name it returns, and the options buttons toggle
 * an overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuWindow : MonoBehaviour
{
    [SerializeField] private FadingSceneLoader fadingSceneLoader;
    [SerializeField] private BoSaveLoadManager saveLoadManager;
    [SerializeField] private Button newGameBtn, continueBtn;
    [SerializeField] private GameObject optionsOverlay;

    public void StartNewGame()
    {
        // Disabled first so a second click during the fade cannot start another reset and load.
        newGameBtn.interactable = false;

        Statics.Reset();
        saveLoadManager.ClearSave();
        fadingSceneLoader.FadeLoadScene(sceneName: "GameIntro", showMenuOverlayAfterFade: false);
    }

    public void ShowCredits()
    {
        fadingSceneLoader.FadeLoadScene(sceneName: "Credits", showMenuOverlayAfterFade: false);
    }

    public void Continue()
    {
        continueBtn.interactable = false;

        string prevScene = saveLoadManager.LoadSave();
        fadingSceneLoader.FadeLoadScene(sceneName: prevScene, showMenuOverlayAfterFade: false);
    }

    public void ExitTheGame()
    {
        Application.Quit();
    }

    public void ShowOptions()
    {
        optionsOverlay.SetActive(true);
    }

    public void HideOptions()
    {
        optionsOverlay.SetActive(false);
    }

    void Start()
    {
        // Continue is visible only when a save exists.
        continueBtn.gameObject.SetActive(saveLoadManager.SaveExists());
    }
}
