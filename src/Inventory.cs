/*
 * Fixed-size item store with no effect on character stats, where an empty slot is an Item with
 * itemId -1. AddItem fills the first free slot and returns its index, or -1 when full. The other
 * methods place, clear, read and query slots by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public int size;
    public List<Item> itemList;

    private void Awake()
    {
        // Pads the list only when the Inspector left it empty.
        if (itemList.Count == 0)
        {
            for (int i = 0; i < size; i++)
            {
                itemList.Add(new Item());
            }
        }
    }

    public int AddItem(Item item)
    {   
        //Busca el primer slot del inventario libre y lo añade
        //Devuelve la posicion donde lo añado

        if (!IsFull())
        {
            // IsFull has already found a free slot in the same range, so this loop returns. With
            // slots 0 and 1 taken, the item goes to slot 2 and 2 is returned.
            for (int i = 0; i < size; i++)
            {
                if (itemList[i].itemId == -1)
                {
                    itemList[i] = item;
                    return i;
                }
            }
        }

        Debug.Log("No se ha podido añadir el objeto, inventario lleno");

       return -1;
    }

    public void AddItemToIndex(Item item, int index)
    {
        if (index < size)
        {
            // Overwrites any item already in the slot without returning it.
            itemList[index] = item;
        }
        else
        {
            Debug.Log("No se ha podido añadir el objeto, indice incorrecto");
        }
    }

    public void RemoveItemFromIndex(int index)
    {
        if (index < size)
        {
            itemList[index] = new Item();
        }
        else
        {
            Debug.Log("No se ha podido eliminar el objeto, indice incorrecto");
        }
    }

    public Item GetItemByIndex(int index)
    {
        if (index < size)
        {
            // Returns the stored instance, so changes made by the caller show up in the inventory.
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
        return itemList[index].itemId == -1;
    }

    public void ClearInventory()
    {
        // Resets every list entry, including any beyond size.
        for(int i=0; i < itemList.Count; i++)
        {
            itemList[i] = new Item();
        }
    }

    public bool IsFull()
    {
        for(int i = 0; i < size; i++)
        {
            if (itemList[i].itemId == -1)
            {
                return false;
            }
        }

        return true;
    }

    public bool ContainsItemType(Item.ItemType type)
    {
         for(int i=0; i < size; i++)
         {
            // Empty slots are skipped because an empty Item still has the default type Whatever,
            // so ContainsItemType(Whatever) matches only real items.
            if (itemList[i].itemId != -1)
            {
                if (itemList[i].itemType == type)
                {
                    return true;
                }
            }
         }

         return false;
    }
}
