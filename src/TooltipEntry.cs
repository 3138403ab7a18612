/*
 * Shows a localized tooltip at this object's position, or at OverridenTransformPoint when
 * OverridePivot is set, while the pointer is over it. It also plays a hover sound from its own
 * group, or from the manager's shared group when it has none. The text is looked up in Start and
 * again on each SetText, so assigning TextKey directly has no effect until one of those runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipEntry : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string TextKey;

    public bool OverridePivot;
    public Vector2 Pivot;
    public Transform OverridenTransformPoint;
    
    [SerializeField] private AudioPlayGroup playOnHover;
    
    private string localizedText;

    // this is on case the object is deleted while tooltip is show
    private bool triggered;

    public void OnPointerEnter(PointerEventData eventData)
    {
        TooltipManager.Instance.Show(localizedText, GetPosition(eventData));
        triggered = true;
        if (playOnHover != null)
            playOnHover.PlayRandom(AudioManager.Instance);
        else
            TooltipManager.Instance.PlayOnHover.PlayRandom(AudioManager.Instance);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance.Hide();
        triggered = false;
    }

    public void SetText(string newTextKey)
    {
        TextKey = newTextKey;
        LoadLocalizedText();
    }

    private void Start()
    {
        LoadLocalizedText();
    }

    private void OnDisable()
    {
        // Hides only if this entry opened the tooltip, so disabling an entry the pointer never
        // entered leaves another entry's tooltip in place.
        if (triggered)
        {
            TooltipManager.Instance.Hide();
            triggered = false;
        }
    }

    private void LoadLocalizedText()
    {
        localizedText = LocalizationManager.Instance.GetLocalizedString(TextKey, false);
    }

    private Vector3 GetPosition(PointerEventData pointerEventData)
    {
        if (OverridePivot)
        {
            return OverridenTransformPoint.position;
        }
        else
        {
            return transform.position;
        }
    }
}
