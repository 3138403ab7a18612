/*
 * Runs an intro slideshow of IntroEntriesCount steps, each with localized text "Intro_Step{n}", an
 * animator background state and voice-over clip n. The Next button and keys advance through
 * LoadNextText, which blocks input until FadeNext has swapped the content behind a fade and
 * started the next clip. After the last step, or at once on the skip key, it loads the "Select"
 * scene. The index is saved on quit or pause and restored in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameIntro : MonoBehaviour
{
    /// <summary>
    /// VoiceOvers needs at least this many clips, since each index below it plays
    /// VoiceOvers[index].
    /// </summary>
    public int IntroEntriesCount = 5;
    public GameObject IntroPanel;
    public GameObject CharactersPanel;
    public Text TextElement;
    public Button NextBtn;
    public Button ClickAnywhere;
    public Image ElementWithAnimator;
    public List<AudioClip> VoiceOvers;
    [SerializeField]
    private KeyCode skipIntroKey = KeyCode.Escape;
    [SerializeField]
    private KeyCode nextKey1 = KeyCode.RightArrow;
    [SerializeField]
    private KeyCode nextKey2 = KeyCode.Space;
    [SerializeField]
    private KeyCode nextKey3 = KeyCode.D;

    private int currentIndex = 0;
    private Animator introBgAnimator;
    private FadingSceneLoader fadingSceneLoader;

    public void LoadNextText()
    {
        // Stays off until FadeNext turns it back on, so Update's interactable check also blocks
        // the keys mid-fade.
        NextBtn.interactable = false;
        ClickAnywhere.interactable = false;

        currentIndex++;
        if (currentIndex < IntroEntriesCount)
        {
            StartCoroutine(FadeNext());
            
        }
        else
        {
            // After the last slide the index equals IntroEntriesCount and is never used to read a
            // clip; saved during this fade, Start reads it as the last slide.
            fadingSceneLoader.FadeLoadScene("Select", false);
        }
    }

    private void Awake()
    {
        NextBtn.onClick.AddListener(LoadNextText);
        introBgAnimator = ElementWithAnimator.GetComponent<Animator>();
        // Looks up the GameObject named "Canvas" in the scene; it must carry a FadingSceneLoader.
        fadingSceneLoader = GameObject.Find("Canvas").GetComponent<FadingSceneLoader>();
    }

    private void Start()
    {
        if (BoSaveLoadManager.Instance.SaveExists())
        {
            // Clamped so a saved end index still shows a valid step, e.g. count 5 and saved 5
            // gives 4.
            currentIndex = Mathf.Min(BoSaveLoadManager.Instance.SaveFile.Load<int>("currentIntroIndex"), IntroEntriesCount - 1);
        }

        // From slide 3 on the characters panel is shown, as FadeNext turns it on there.
        if (this.currentIndex >= 3)
        {
            CharactersPanel.SetActive(true);
        }
        SetCurrentIntroText();
        introBgAnimator.SetInteger("bgState", this.currentIndex);
        AudioManager.Instance.PlayForEvent(VoiceOvers[currentIndex]);
    }

    void Update()
    {
        if (Input.GetKeyDown(skipIntroKey))
        {
            fadingSceneLoader.FadeLoadScene("Select", false);
        }
        else if (Input.GetKeyDown(nextKey1) || Input.GetKeyDown(nextKey2) || Input.GetKeyDown(nextKey3))
        {
            if (NextBtn.interactable)
            {
                LoadNextText();
            }
        }
    }

    IEnumerator FadeNext()
    {
        AudioManager.Instance.StopForEvent();

        fadingSceneLoader.FadeIn();
        yield return new WaitForSeconds(fadingSceneLoader.FadeSpeed);

        SetCurrentIntroText();
        introBgAnimator.SetInteger("bgState", this.currentIndex);
        // Only the move to step 3 turns the panel on; Start covers resuming at step 3 or later.
        if (this.currentIndex == 3)
        {
            CharactersPanel.SetActive(true);
        }
        yield return new WaitForSeconds(0.1f);

        fadingSceneLoader.FadeOut();
        yield return new WaitForSeconds(0.2f);        
        // Played after the fade-out so the clip starts with the new step visible.
        AudioManager.Instance.PlayForEvent(VoiceOvers[currentIndex]);

        NextBtn.interactable = true;
        ClickAnywhere.interactable = true;
    }

    private void SetCurrentIntroText()
    {
        this.TextElement.text = LocalizationManager.Instance.GetLocalizedString($"Intro_Step{this.currentIndex}");
    }

    private void OnApplicationQuit()
    {
        BoSaveLoadManager.Instance.SaveFile.Save("currentIntroIndex", this.currentIndex);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            this.OnApplicationQuit();
        }
    }
}
