/*
 * Runs the end-of-run screen. On start it wipes the save, shows the chosen ending's localized text
 * and prefab, and lets the player move on to an events summary, the menu or the selection scene.
 * Start must run before ShowSummary, because Start creates the ending object that ShowSummary
 * hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoWinWindow : MonoBehaviour
{
    /// <summary>
    /// When set, the summary button stays visible and the end button is not forced on, in both
    /// Start and ShowSummary.
    /// </summary>
    public bool Debug;

    [SerializeField]
    private Text textArea;

    [SerializeField]
    private GameObject textAreaWrapper;

    [SerializeField]
    private GameObject summaryWindow;

    [SerializeField]
    private GameObject summaryHeader;

    [SerializeField]
    private GameObject showSummaryBtn;

    [SerializeField]
    private GameObject theEndBtn;

    [SerializeField]
    private FadingSceneLoader fadingSceneLoader;

    [SerializeField] 
    private AudioPlayGroup winAmbients;

    [SerializeField]
    private Transform mainCanvasTransform;

    [SerializeField]
    private Ending defaultEnding;

    private GameObject endingObject;

    public void OnExit()
    {
        ManagerBase<BoSaveLoadManager>.Instance.ClearSave();
        fadingSceneLoader.FadeLoadScene("Menu", true);
    }

    public void OnTryAgain()
    {
        // Unlike OnExit, this scene change leaves the save untouched.
        fadingSceneLoader.FadeLoadScene("Select", true);
    }

    public void ShowSummary()
    {
        textAreaWrapper.SetActive(false);
        summaryHeader.SetActive(true);

        if (!Debug)
        {
            showSummaryBtn.SetActive(false);
            theEndBtn.SetActive(true);
        }
        
        endingObject.SetActive(false);
        summaryWindow.GetComponent<EventsSummaryWindow>().Show();
    }

    void Start()
    {
        ManagerBase<BoSaveLoadManager>.Instance.ClearSave();
            
        // With no ending stored in Statics, the serialized default is used, so the lines below
        // have an ending to read.
        if (Statics.Ending == null)
        {
            Statics.Ending = defaultEnding;
        }

        textArea.text = ManagerBase<LocalizationManager>.Instance.GetLocalizedString(Statics.Ending.LocalizationKey, false);
        endingObject = Instantiate(Statics.Ending.EndingPrefab, mainCanvasTransform, false);

        // With no recorded summaries there is nothing to list, so the ending object is shown at
        // once and only the end button is offered.
        if (Statics.Summaries.Count == 0 && !Debug)
        {
            showSummaryBtn.SetActive(false);
            endingObject.SetActive(true);
            theEndBtn.SetActive(true);
        }
    }   
}
