/*
 * Spawns a toast prefab under the container for each Show, with its text, an optional icon found
 * by name and a sound, then fades and destroys it in its own coroutine. Several toasts can be on
 * screen at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ToastManager : ManagerBase<ToastManager>
{
    public float FadeOutAfterSeconds = 5f;

    [SerializeField] private GameObject toastPrefab;
    [SerializeField] private Transform toastsContainer;
    [SerializeField] private AudioClip feedbackAudioClip;

    public void Show(string text, string iconName = null, AudioClip audioClip = null)
    {
        var toastGO = Instantiate(this.toastPrefab, this.toastsContainer, false);
        var toast = toastGO.GetComponent<OneToast>();
        toast.Text.text = text;
        if(!string.IsNullOrEmpty(iconName))
        {
            var icon = GraphicsBank.Instance.GetSpriteByName(iconName);
            // An unknown icon name leaves the prefab's own icon in place.
            if(icon != null)
            {
                toast.Icon.sprite = icon;
            }
        }

        var canvasGroup = toastGO.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;

        if (audioClip != null)
        {
            AudioManager.Instance.PlayUnique(audioClip);
        }
        else if (audioClip == null && this.feedbackAudioClip != null)
        {
            AudioManager.Instance.PlayUnique(this.feedbackAudioClip);
        }

        StartCoroutine(this.FadeOutAndDestroy(toastGO));
    }
    private IEnumerator FadeOutAndDestroy(GameObject toastObject)
    {
        yield return new WaitForSeconds(this.FadeOutAfterSeconds);

        var toastCanvasGroup = toastObject.GetComponent<CanvasGroup>();
        
        // Drops 0.1 every 0.25 s, so from 1 the fade takes about ten steps, or 2.5 s, after the
        // wait.
        while(toastCanvasGroup.alpha > 0)
        {
            yield return new WaitForSeconds(0.25f);
            toastCanvasGroup.alpha = toastCanvasGroup.alpha - 0.1f;
        }

        Destroy(toastObject);
    }
}
