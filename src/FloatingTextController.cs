/*
 * Schedules its own GameObject's destruction after destroyAfterSeconds and moves it to a fixed
 * offset from its parent when it starts.
 */
using UnityEngine;

public class FloatingTextController : MonoBehaviour
{
    [SerializeField]
    private float destroyAfterSeconds = 3;

    [SerializeField]
    private Vector3 offset = new Vector3(0f, -2f, -1f);

    void Start()
    {
        Destroy(this.gameObject, destroyAfterSeconds);
        transform.localPosition = offset;
    }
}
