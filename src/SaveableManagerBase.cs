using UnityEngine;

/// <summary>
/// A manager whose Save is called by BoSaveLoadManager.SaveGame: it registers itself in OnEnable and
/// unregisters in OnDisable, so it is saved again once a cutscene shows its object again.
/// </summary>
public abstract class SaveableManagerBase<T> : ManagerBase<T>, ISaveableManager where T : MonoBehaviour
{
    public abstract void Save();

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
        ManagerBase<BoSaveLoadManager>.Instance.RegisterSaveableManager(this);
    }

    protected virtual void OnDisable()
    {
        ManagerBase<BoSaveLoadManager>.Instance.UnregisterSaveableManager(this);
    }
}
