/*
 * On pointer enter and exit, sets each listed CanvasGroup's alpha to 1 minus itself, so a group at
 * 0 shows while hovered and hides again on leaving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ShowOnMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public List<CanvasGroup> Elements;

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.ToggleVisibility();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.ToggleVisibility();
    }

    private void ToggleVisibility()
    {
        foreach (var canvasGroup in this.Elements)
        {
            canvasGroup.alpha = 1 - canvasGroup.alpha;
        }
    }
}
