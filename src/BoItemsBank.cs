using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every item of the game; AddItem gives one to the party.
/// </summary>
public class BoItemsBank : ManagerBase<BoItemsBank>
{
    public List<BoItem> Items;

    /// <summary>
    /// Puts the item into the first free place among the living characters' window inventories, in
    /// party order. An unknown id, or a party with no free place, is only logged.
    /// </summary>
    public void AddItem(string itemId)
    {
        var item = Items.FirstOrDefault(x => x.ItemID.ToLower() == itemId.ToLower());
        if (item == null)
        {
            Debug.Log($"[BoItemsBank] No item with id {itemId}.");
            return;
        }

        var container = ManagerBase<CharactersContainer>.Instance;
        foreach (var character in container.GetCharacters().Where(x => !x.IsDead()))
        {
            foreach (var inventory in container.GetCharacterWindow(character).Inventories)
            {
                if (inventory.AddItem(item, 1))
                {
                    return;
                }
            }
        }

        Debug.Log($"[BoItemsBank] No free place for item {itemId}.");
    }
}
