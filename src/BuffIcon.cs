/*
 * Shows one buff as an icon: Setup picks the positive or negative sprite by the buff's sign and
 * passes its tooltip key on, relying on Awake having fetched both components first.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffIcon : MonoBehaviour
{
    private Image iconImage;
    private TooltipEntry tooltipEntry;

    [SerializeField] private Sprite positiveBuffIcon = null;
    [SerializeField] private Sprite negativeBuffIcon = null;

    public void Setup(BuffBase buff)
    {
        if (buff.IsPositiveEffect)
        {
            iconImage.sprite = positiveBuffIcon;
        }
        else
        {
            iconImage.sprite = negativeBuffIcon;
        }

        tooltipEntry.TextKey = buff.LocalizedTooltipText;
    }

    private void Awake()
    {
        iconImage = GetComponent<Image>();
        tooltipEntry = GetComponent<TooltipEntry>();
    }
}
