using UnityEngine;

/// <summary>
/// Gives access to the scene's instance of T. It is found when first asked and found again once
/// the cached one is destroyed, so overrides of Awake need not call base.Awake; null when the
/// scene has none.
/// </summary>
public abstract class ManagerBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        instance = this as T;
    }
}
