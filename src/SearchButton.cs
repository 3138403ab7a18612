/*
 * Component holding a single public bool field.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchButton : MonoBehaviour {
    public bool a;
}
