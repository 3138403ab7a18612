using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A manager that hides the scene's main UI objects while its own content is shown. Only the
/// objects that were active are hidden and brought back.
/// </summary>
public abstract class ShowHideManagerBase<T> : ManagerBase<T> where T : MonoBehaviour
{
    public List<GameObject> ElementsToHide = new List<GameObject>();

    private List<GameObject> hidden = new List<GameObject>();

    protected virtual void Start()
    {
    }

    public void HideElements()
    {
        foreach (var elem in ElementsToHide)
            if (elem.activeSelf)
            {
                hidden.Add(elem);
                elem.SetActive(false);
            }
    }

    public void ShowElements()
    {
        foreach (var elem in hidden)
            elem.SetActive(true);
        hidden = new List<GameObject>();
    }
}
