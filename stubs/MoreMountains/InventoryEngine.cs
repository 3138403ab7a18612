// Stand-in for the MoreMountains Inventory Engine (not the real package): items, fixed-size inventories found by name, displays with slots, open/closed input state.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.InventoryEngine
{
    public class InventoryItem : ScriptableObject
    {
        public string ItemID;
        public string ItemName;
        public Sprite Icon;
    }

    /// <summary>A fixed number of places, each empty (null) or holding one item.</summary>
    public class Inventory : MonoBehaviour
    {
        public InventoryItem[] Content = new InventoryItem[0];

        /// <summary>Indexes of the places holding an item with that id.</summary>
        public virtual List<int> InventoryContains(string searchedItemID)
        {
            var indexes = new List<int>();
            for (int i = 0; i < Content.Length; i++)
                if (Content[i] != null && Content[i].ItemID == searchedItemID) indexes.Add(i);
            return indexes;
        }

        /// <summary>Puts the item in the first free place; false when there is none.</summary>
        public virtual bool AddItem(InventoryItem itemToAdd, int quantity)
        {
            for (int i = 0; i < Content.Length; i++)
                if (Content[i] == null) { Content[i] = itemToAdd; return true; }
            return false;
        }

        /// <summary>Empties the place; false when it was empty or out of range.</summary>
        public virtual bool RemoveItem(int i, int quantity)
        {
            if (i < 0 || i >= Content.Length || Content[i] == null) return false;
            Content[i] = null;
            return true;
        }
    }

    /// <summary>Shows the inventory named TargetInventoryName through the InventorySlots below it.</summary>
    public class InventoryDisplay : MonoBehaviour
    {
        public string TargetInventoryName;
        private List<InventorySlot> slotContainer;

        /// <summary>The slots found among the children, each told its display and index on first use.</summary>
        public List<InventorySlot> SlotContainer
        {
            get
            {
                if (slotContainer == null)
                {
                    slotContainer = GetComponentsInChildren<InventorySlot>().ToList();
                    for (int i = 0; i < slotContainer.Count; i++) { slotContainer[i].ParentInventoryDisplay = this; slotContainer[i].Index = i; }
                }
                return slotContainer;
            }
        }

        public Inventory TargetInventory => FindObjectsOfType<Inventory>().FirstOrDefault(x => x.name == TargetInventoryName);
    }

    public class InventorySlot : Button
    {
        public InventoryDisplay ParentInventoryDisplay;
        public int Index;

        /// <summary>The item in this slot's place of the displayed inventory, or null.</summary>
        public InventoryItem Item
        {
            get
            {
                var inventory = ParentInventoryDisplay != null ? ParentInventoryDisplay.TargetInventory : null;
                return inventory != null && Index < inventory.Content.Length ? inventory.Content[Index] : null;
            }
        }

        public virtual bool Equippable() => Item != null;

        /// <summary>Takes what this slot holds out of its inventory.</summary>
        public virtual void UnEquip()
        {
            var inventory = ParentInventoryDisplay != null ? ParentInventoryDisplay.TargetInventory : null;
            if (inventory != null) inventory.RemoveItem(Index, 1);
        }
    }

    public class InventoryInputManager : MonoBehaviour
    {
        public bool IsOpen { get; private set; }
        public virtual void OpenInventory() => IsOpen = true;
        public virtual void CloseInventory() => IsOpen = false;
    }
}
