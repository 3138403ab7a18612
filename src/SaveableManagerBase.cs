using UnityEngine;

/// <summary>
/// A manager whose Save is called by BoSaveLoadManager.SaveGame: it registers itself in Start and
/// unregisters in OnDisable.
/// </summary>
public abstract class SaveableManagerBase<T> : ManagerBase<T>, ISaveableManager where T : MonoBehaviour
{
    public abstract void Save();

    protected virtual void Start()
    {
        ManagerBase<BoSaveLoadManager>.Instance.RegisterSaveableManager(this);
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
        ManagerBase<BoSaveLoadManager>.Instance.UnregisterSaveableManager(this);
    }
}
