/*
 * Pause menu driven by one key: a press closes the menu, else returns from options to the menu,
 * else opens the menu. Opening works only in GameState.Game and waits until the fading loader is
 * idle, then sets time scale to 0 and the state to PauseAndOptions; closing the menu sets both
 * back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PauseAndOptionsManager : MonoBehaviour
{
    [SerializeField] private Button optionsButton, exitButton, resumeButton;
    [SerializeField] private BoWindow boWindow;
    [SerializeField] private GameObject menuOverlay, optionsOverlay;
    [SerializeField] private FadingSceneLoader fadingSceneLoader;

    [SerializeField] private KeyCode showMenuAndOptionsKeyCode = KeyCode.Escape;

    public void ShowMenuOverlay()
    {
        if(Statics.GameState == GameState.Game)
        {
            StartCoroutine(this.ShowOnlyIfNotFading());
        }
    }

    public void HideMenuOverlay()
    {
        menuOverlay.SetActive(false);
        Statics.GameState = GameState.Game;
        Time.timeScale = 1;
    }
    
    public void ShowOptionsOverlay()
    {
        menuOverlay.SetActive(false);
        optionsOverlay.SetActive(true);
    }

    public void HideOptionsOverlay()
    {
        optionsOverlay.SetActive(false);
        menuOverlay.SetActive(true);
    }

    public void ExitGame()
    {
        // Unpauses first so time scale is 1 and the state is Game before saving and leaving for
        // "Menu".
        this.HideMenuOverlay();
        BoSaveLoadManager.Instance.SaveGame();
        fadingSceneLoader.FadeLoadScene(sceneName: "Menu", showMenuOverlayAfterFade: false);
    }

    void Start()
    {

    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(this.showMenuAndOptionsKeyCode))
        {
            if (this.menuOverlay.activeInHierarchy)
            {
                HideMenuOverlay();
            }
            else if (this.optionsOverlay.activeInHierarchy)
            {
                HideOptionsOverlay();
            }
            else
            {
                ShowMenuOverlay();
            }
        }
    }

    IEnumerator ShowOnlyIfNotFading()
    {
        // Holds the opening until the loader reports no fade in progress.
        yield return new WaitUntil(() => !fadingSceneLoader.IsFading);
        menuOverlay.SetActive(true);
        Time.timeScale = 0;
        Statics.GameState = GameState.PauseAndOptions;
    }
}
