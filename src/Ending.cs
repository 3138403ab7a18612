/*
 * Asset for one game ending: localization key, priority, default flag, conditions and the prefab
 * to show.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Ending", menuName = "BridaTor/Ending", order = 0)]
public class Ending : ScriptableObject
{
    public string LocalizationKey;
    public int Priority;
    public bool IsDefault;
    public List<string> Conditions;
    public GameObject EndingPrefab;
}
