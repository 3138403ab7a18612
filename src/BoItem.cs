/*
 * An inventory item with stat effects, whose shown name is translated by the localization manager.
 */
using System.Collections.Generic;
using MoreMountains.InventoryEngine;

public class BoItem : InventoryItem
{
    public List<BoItemEffect> Effects = new List<BoItemEffect>();

    public string LocalizedItemName { get { return ManagerBase<LocalizationManager>.Instance.GetLocalizedString(ItemName); } }
}
