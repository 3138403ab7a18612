/*
 * Shows a localized message in a toast that stays fully visible for a set time, then fades its
 * image and text together and deactivates itself. While the pointer hovers, opacity goes back to
 * full and the fade pauses, rechecking once per second; after the pointer leaves, the fade
 * continues from full opacity. The fadeOutRunning flag keeps a single fade coroutine, so calling
 * Show again during a fade only replaces the text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToastWindow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private string localizationKey;
    [SerializeField] private float fadeOutAfterSeconds = 2;
    [SerializeField] private float fadeOutInSeconds = 5;
    [SerializeField] private float fadePerSeconds = .15f;
    [SerializeField] private Image imageObj;
    [SerializeField] private Text textObj;
    private bool mouseOver;
    private bool fadeOutRunning;
    private void OnEnable()
    {
        // A fade cut off by deactivation starts again, so the toast still hides.
        if (fadeOutRunning)
            StartCoroutine(FadeOutAndDisable());
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SetColors(1);
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;
    }

    public void Show()
    {
        Show(localizationKey);
    }

    public void Show(string text)
    {
        textObj.text = LocalizationManager.Instance.GetLocalizedString(text, false);
        gameObject.SetActive(true);
        if (!fadeOutRunning)
            StartCoroutine(FadeOutAndDisable());
    }
    
    private IEnumerator FadeOutAndDisable()
    {
        fadeOutRunning = true;
        yield return new WaitForSeconds(fadeOutAfterSeconds);
        Image image = GetComponent<Image>();
        // Step size per tick: with the defaults 5 and .15 there are about 33.3 ticks, so alpha
        // drops by about 0.03 every 0.15 seconds.
        float fadeStep = 1 / (fadeOutInSeconds / fadePerSeconds);
        while (image.color.a > 0)
        {
            if (!mouseOver)
            {
                SetColors(imageObj.color.a - fadeStep);
                yield return new WaitForSeconds(fadePerSeconds);
            }
            else
            {
                yield return new WaitForSeconds(1);
            }
        }
        // Alpha is restored to full before deactivating, so the next Show starts opaque.
        SetColors(1);
        gameObject.SetActive(false);
        fadeOutRunning = false;
    }

    private void SetColors(float alfa)
    {
        imageObj.color = new Color(imageObj.color.r, imageObj.color.g, imageObj.color.b, alfa);
        textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, alfa);
    }
}
