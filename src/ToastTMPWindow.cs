/*
 * One reusable toast panel. Show sets the localized text and timeout, activates the object and
 * starts FadeOutAndDisable unless a fade is already running. The fade waits the timeout, then
 * lowers image and text alpha step by step, pausing while the pointer is over it; pointer entry
 * also restores full alpha. At the end alpha is reset to 1 and the object is deactivated.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToastTMPWindow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private float fadeOutAfterSeconds = 2f;
    [SerializeField] private float fadeOutInSeconds = 5f;
    [SerializeField] private float fadePerSeconds = 0.15f;
    [SerializeField] private string localizationKey;
    [SerializeField] private Image imageObj;
    [SerializeField] private TMP_Text textObj;

    private bool mouseOver;
    private bool fadeOutRunning;

    void OnEnable()
    {
        // A fade cut off by deactivation starts again, so the toast still hides.
        if (this.fadeOutRunning)
        {
            StartCoroutine(this.FadeOutAndDisable());
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.SetColors(1f);
        this.mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.mouseOver = false;
    }

    public void Show(string text, float timeout)
    {
        // A running fade has already read its wait time, so a second Show during it does not
        // extend the wait.
        this.fadeOutAfterSeconds = timeout;
        textObj.text = LocalizationManager.Instance.GetLocalizedString(text);
        this.gameObject.SetActive(true);
        
        if(!this.fadeOutRunning)
        {
            StartCoroutine(this.FadeOutAndDisable());
        }
    }

    IEnumerator FadeOutAndDisable()
    {
        this.fadeOutRunning = true;
        yield return new WaitForSeconds(this.fadeOutAfterSeconds);
        var img = GetComponent<Image>();
        // Alpha drop per step, e.g. 5 s / 0.15 s gives about 33 steps of 0.03.
        var fadeStep = 1f / (this.fadeOutInSeconds / this.fadePerSeconds);

        // The loop ends when the Image on this GameObject reaches alpha 0.
        while (img.color.a > 0)
        {
            if (!this.mouseOver)
            {
                SetColors(this.imageObj.color.a - fadeStep);
                yield return new WaitForSeconds(this.fadePerSeconds);
            }
            else
            {
                // While hovered, checks again each second without fading.
                yield return new WaitForSeconds(1f);
            }
        }

        // Reset so the next Show starts fully visible.
        this.SetColors(1f);
        this.gameObject.SetActive(false);
        this.fadeOutRunning = false;
    }

    private void SetColors(float alfa)
    {
        this.imageObj.color = new Color(this.imageObj.color.r, this.imageObj.color.g, this.imageObj.color.b, alfa);
        this.textObj.color = new Color(this.textObj.color.r, this.textObj.color.g, this.textObj.color.b, alfa);
    }
}
