/*
 * Waits showLogoTime seconds after the scene starts, then loads the "Menu" scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStart : MonoBehaviour
{
    [SerializeField]
    private float showLogoTime;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(showLogoTime);
        SceneManager.LoadScene("Menu");
    }
}
