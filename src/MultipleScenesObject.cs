/*
 * Keeps a GameObject alive across scene loads, then checks each newly loaded scene's name against
 * a list. In contains mode it survives only in the listed scenes, and in notContains mode only
 * outside them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultipleScenesObject : MonoBehaviour
{
    [SerializeField] private CheckMode modeToKeep;
    [SerializeField] private string[] sceneNames;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += Loaded;
    }

    private void OnDestroy()
    {
        // Unsubscribes so the static sceneLoaded event keeps no handler pointing at a destroyed
        // object.
        SceneManager.sceneLoaded -= Loaded;
    }

    private void Loaded(Scene scene, LoadSceneMode loadMode)
    {
        switch (modeToKeep)
        {
            case CheckMode.contains:
                {
                    if (sceneNames.Contains(scene.name))
                        break;
                    Destroy(gameObject);
                    break;
                }
            case CheckMode.notContains:
                {
                    if (!sceneNames.Contains(scene.name))
                        break;
                    Destroy(gameObject);
                    break;
                }
            // A mode value outside the two named ones destroys the object on the next scene load.
            default:
                {
                    Destroy(gameObject);
                    break;
                }
        }
    }

    private enum CheckMode
    {
        contains,
        notContains
    }
}
