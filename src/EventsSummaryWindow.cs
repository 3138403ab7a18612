using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the run's summaries on the win screen, one entry each with its text and image.
/// </summary>
public class EventsSummaryWindow : MonoBehaviour
{
    /// <summary>
    /// Instantiated under this window for each summary; it needs a Text and an Image below it.
    /// </summary>
    [SerializeField] private GameObject entryPrefab;

    [SerializeField] private int summariesCount = 5;

    public void Show()
    {
        gameObject.SetActive(true);
        foreach (var summary in BoSummary.GetRandomSummariesByPriority(Statics.Summaries, summariesCount))
        {
            var entry = Instantiate(entryPrefab, transform, false);
            entry.GetComponentInChildren<Text>().text = ManagerBase<LocalizationManager>.Instance.GetLocalizedString(summary.SummaryKey, false);
            entry.GetComponentInChildren<Image>().sprite = summary.Image;
        }
    }
}
