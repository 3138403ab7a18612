using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Prefabs that scripts instantiate by name, such as "miniWindow".
/// </summary>
public class PrefabBank : ManagerBase<PrefabBank>
{
    [SerializeField] private List<GameObject> prefabs;

    /// <summary>
    /// An unknown name throws.
    /// </summary>
    public GameObject GetPrefabInstance(string name, Transform parent)
    {
        return Instantiate(prefabs.First(x => x.name == name), parent);
    }
}
