/*
 * Holds the text and icon references that ToastManager fills on each new toast.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OneToast : MonoBehaviour
{
    public TextMeshProUGUI Text;
    public Image Icon;
}
