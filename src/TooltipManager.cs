/*
 * Holds one shared tooltip object: Show sets its text and position and activates it, skipping null
 * or empty text, and Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipManager : ManagerBase<TooltipManager>
{
    [SerializeField] private GameObject tooltipObject;
    [SerializeField] private Text tooltipText;
    
    public AudioPlayGroup PlayOnHover;

    public void Show(string text, Vector3 position)
    {
        if (string.IsNullOrEmpty(text)) return;
        tooltipText.text = text;
        tooltipObject.transform.position = position;
        tooltipObject.SetActive(true);
    }
    public void Hide()
    {
        tooltipObject.SetActive(false);
    }
}
