using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Covers and uncovers the screen with a full-screen CanvasGroup and loads scenes behind the
/// cover.
/// </summary>
public class FadingSceneLoader : MonoBehaviour
{
    /// <summary>
    /// Seconds one fade takes.
    /// </summary>
    public float FadeSpeed = 1f;

    [SerializeField] private CanvasGroup cover;

    public bool IsFading { get; private set; }

    public void FadeIn()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(1));
    }

    public void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(0));
    }

    /// <summary>
    /// Loads the scene once the screen is covered.
    /// </summary>
    public void FadeLoadScene(string sceneName, bool showMenuOverlayAfterFade = false)
    {
        StopAllCoroutines();
        StartCoroutine(FadeAndLoad(sceneName));
    }

    private IEnumerator FadeAndLoad(string sceneName)
    {
        yield return Fade(1);
        SceneManager.LoadScene(sceneName);
    }

    private IEnumerator Fade(float targetAlpha)
    {
        IsFading = true;
        float startAlpha = cover.alpha;
        for (float time = 0; time < FadeSpeed; time += Time.deltaTime)
        {
            cover.alpha = startAlpha + (targetAlpha - startAlpha) * time / FadeSpeed;
            yield return null;
        }
        cover.alpha = targetAlpha;
        IsFading = false;
    }
}
