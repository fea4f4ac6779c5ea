/*
 * Holds a fixed number of item slots for a character and keeps its CharacterStats in step as items
 * go in and out. An empty slot is an Item whose itemId is -1. Equipping or unequipping a non-Extra
 * item works in three steps. It first strips the bonuses of every equipped Extra item, then
 * changes the slot and applies or removes that item's stats. Last it reapplies the Extra bonuses,
 * so they sit on top of the new weapon and clothes stats.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Equipment : MonoBehaviour
{
    public int size;
    public List<Item> itemList;

    private void Awake()
    {
        // Pads the list only when it was left empty in the Inspector; a list that already has
        // entries keeps its length.
        if (itemList.Count == 0)
        {
            for (int i = 0; i < size; i++)
            {
                itemList.Add(new Item());
            }
        }
    }

    public void EquipItemInIndex(Item item, int index)
    {
        // Extra items skip the strip-and-reapply; their own stats are applied once, below.
        if (item.itemType != Item.ItemType.Extra)
        {
            RemoveExtraBonuses();
        }
        
        // The index is checked against size only. Extra bonuses removed above are reapplied below
        // even when the index is rejected.
        if (index < size)
        {
            itemList[index] = item;

            // Stats change only when this object has a CharacterStats component; otherwise the
            // slots just hold items.
            if (GetComponent<CharacterStats>() != null)
            {
                GetComponent<CharacterStats>().ApplyItemStats(item);
            }
        }
        else
        {
            Debug.Log("No se ha podido equipar el objeto, indice incorrecto");
        }

        if (item.itemType != Item.ItemType.Extra)
        {
            ApplyExtraBonuses();
        }
    }

    public void UnequipItemFromIndex(int index)
    {
        Item unequippedItem = itemList[index];

        // The type of the item being removed decides whether Extra bonuses are stripped and
        // restored around the change.
        if (unequippedItem.itemType != Item.ItemType.Extra)
        {
            RemoveExtraBonuses();
        }

        if (index < size)
        {
            if (GetComponent<CharacterStats>() != null)
            {
                //DESEQUIPO DEL JUGADOR
                GetComponent<CharacterStats>().RemoveItemStats(itemList[index]);
            }

            itemList[index] = new Item();
        }
        else
        {
            Debug.Log("No se ha podido desequipar el objeto, indice incorrecto");
        }

        if (unequippedItem.itemType != Item.ItemType.Extra)
        {
            ApplyExtraBonuses();
        }
    }

    public void ClearEquipment()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            // Occupied slots go through UnequipItemFromIndex so their stats leave CharacterStats.
            // Every list entry, including any at or past size, is then reset to an empty Item.
            if (itemList[i].itemId != -1)
            {
                UnequipItemFromIndex(i);
            }

            itemList[i] = new Item();
        }
    }

    public Item GetItemByIndex(int index)
    {
        if (index < itemList.Count)
        {
            return itemList[index];
        }
        else
        {
            Debug.Log("No se ha podido obtener el objeto, indice incorrecto");
            return null;
        }
    }

    public bool IsIndexEmpty(int index)
    {
        // itemId -1 is the id the default Item constructor gives.
        return itemList[index].itemId == -1;
    }

    public bool HasEmptySlots()
    {
        for (int i = 0; i < size; i++)
        {
            if (IsIndexEmpty(i))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reapplies the stats of every Extra item currently in the list; it mirrors RemoveExtraBonuses
    /// over the same items.
    /// </summary>
    private void ApplyExtraBonuses()
    {
        foreach (Item item in itemList)
        {
            if (item.itemId != -1)
            {
                if (item.itemType == Item.ItemType.Extra && GetComponent<CharacterStats>() != null)
                {
                    GetComponent<CharacterStats>().ApplyItemStats(item);
                }
            }
        }
    }

    private void RemoveExtraBonuses()
    {
        foreach (Item item in itemList)
        {
            if (item.itemId != -1)
            {
                 if (item.itemType == Item.ItemType.Extra && GetComponent<CharacterStats>() != null)
                {
                    GetComponent<CharacterStats>().RemoveItemStats(item);
                }
            }
        }
    }
}
