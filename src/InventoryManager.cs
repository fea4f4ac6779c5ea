/*
 * Moves items between the current inventory and equipment, and keeps the player's coin totals and
 * level-scaled prices. A drag takes two steps. DragItem copies the item out of its slot, records
 * the source index and slot type, and empties that slot. A drop then calls AddDraggedItemToIndex,
 * or ReturnDraggedItem to put the item back at the recorded source, and both end the drag through
 * StopDragItem. UpdateCoins and the two price updaters push their new values to the inventory GUI
 * manager, but IncreaseCoinsWon and AddCoinsWon change only the fields.
 */
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public Shop currentShop;
    public Inventory currentInventory;
    public Equipment currentEquipment;

    /// <summary>
    /// True from DragItem until StopDragItem runs.
    /// </summary>
    public bool draggingItem = false;
    public Item draggedItem;

    //Dinero 
    [Header ("Coins")]
    public int coins = 0;
    public int coinsWon = 0;
    public int coinsItemPerLevel;
    public int coinsWonPerEnemy;

    [Range (1, 2)]
    public int coinsToRerollPerLevel;
    public int rerollPrice;

    public int coinsToSaveGamePerLevel;
    public int saveGamePrice;

    /// <summary>
    /// Source slot of the most recent drag. StopDragItem does not reset these, so ReturnDraggedItem
    /// and AddItemToDraggedIndex always target the last drag's source.
    /// </summary>
    int _draggedIndex = 0;
    Slot.SlotType _draggedType;

    /// <summary>
    /// When the inventory is full, the item is only logged and is not stored anywhere.
    /// </summary>
    public void AddItemToCurrentInventory(Item item)
    {
        if(!currentInventory.IsFull())
        {
            currentInventory.AddItem(item);
        }
        else
        {
            Debug.Log("No se ha añadido el objeto por no haber sitio");
        }
    }

    /// <summary>
    /// Equipment and PlayerEquipment both go to currentEquipment, so which equipment receives the
    /// item depends on the last SetCurrentEquipment call. Any other slot type does nothing.
    /// </summary>
    public void AddItemToIndex (Item item, int index, Slot.SlotType type)
    {
        switch (type)
        {
            case Slot.SlotType.Inventory:
                currentInventory.AddItemToIndex(item, index);
                break;

            case Slot.SlotType.Equipment:
                currentEquipment.EquipItemInIndex(item, index);
                break;

            case Slot.SlotType.PlayerEquipment:
                currentEquipment.EquipItemInIndex(item, index);
                break;
        }
    }

    public void RemoveItemFromIndex(int index, Slot.SlotType type)
    {
        switch (type)
        {
            case Slot.SlotType.Inventory:
                currentInventory.RemoveItemFromIndex(index);
                break;
            case Slot.SlotType.Equipment:
                currentEquipment.UnequipItemFromIndex(index);
                break;
            case Slot.SlotType.PlayerEquipment:
                currentEquipment.UnequipItemFromIndex(index);
                break;
        }
    }

    /// <summary>
    /// The item is read into draggedItem before RemoveItemFromIndex clears the source slot.
    /// </summary>
    public void DragItem(int index, Slot.SlotType type)
    {
        switch (type)
        {
            case Slot.SlotType.Inventory:
                draggedItem = currentInventory.GetItemByIndex(index);
                break;
            case Slot.SlotType.Equipment:
                draggedItem = currentEquipment.GetItemByIndex(index);
                break;
            case Slot.SlotType.PlayerEquipment:
                draggedItem = currentEquipment.GetItemByIndex(index);
                break;
        }

        draggingItem = true;
        _draggedIndex = index;
        _draggedType = type;

        RemoveItemFromIndex(index, type);
    }

    public void StopDragItem()
    {
        // The field is reset to a new default Item rather than null, so later reads of draggedItem
        // still get an object.
        draggedItem = new Item();
        draggingItem = false;   
    }

    public void AddDraggedItemToIndex(int index, Slot.SlotType type)
    {
        AddItemToIndex(draggedItem, index, type);
        StopDragItem();
    }

    /// <summary>
    /// Places a different item into the slot the current drag came from, for example the item that
    /// was sitting at the drop target.
    /// </summary>
    public void AddItemToDraggedIndex(Item item)
    {
        AddItemToIndex(item, _draggedIndex, _draggedType);
    }

    /// <summary>
    /// Going through AddDraggedItemToIndex also ends the drag.
    /// </summary>
    public void ReturnDraggedItem()
    {
        AddDraggedItemToIndex(_draggedIndex, _draggedType);
    }

    public void SetCurrentEquipment (Equipment equipment)
    {
        currentEquipment = equipment;
        Managers.inventoryGUIManager.UpdateEquipmentSlots(equipment);
    }

    public void SetPlayerEquipment ()
    {
        // Needs a GameObject tagged Player with an Equipment component, or this line throws.
        SetCurrentEquipment(GameObject.FindGameObjectWithTag("Player").GetComponent<Equipment>()); 
    }

    //OBTENER VALOR PARA SABER SI PERTENECE AL CHARACTER SELECCIONADO
    public bool ChekItemForSelectedCharacter(Item item)
    {
        // Items aimed at Friends or Enemies always pass. Only otherwise is friendSelected read,
        // and then the item's target type must equal the selected friend's character type.
        return (item.targetType == Character.CharacterType.Friends || 
            item.targetType == Character.CharacterType.Enemies ||
            item.targetType == Managers.friendsManager.friendSelected.GetComponent<Character>().characterType);
    }


    //COINS (DINERO)
    public void UpdateCoins (int amount)
    {
        // A negative amount spends coins.
        coins += amount;

        Managers.inventoryGUIManager.UpdateCoinsUI();
    }

    public void UpdateRerollPrice ()
    {
        // At level 3 with coinsToRerollPerLevel 2, the price is 6. The Range attribute limits the
        // inspector value to 1 or 2.
        rerollPrice = Managers.gameManager.currentLevel * coinsToRerollPerLevel;
        Managers.inventoryGUIManager.UpdateRerollPrice(rerollPrice);
    }

    public void UpdateSaveGamePrice()
    {
        saveGamePrice = Managers.gameManager.currentLevel * coinsToSaveGamePerLevel;
        Managers.inventoryGUIManager.UpdateSaveGamePrice(saveGamePrice);
    }

    public void IncreaseCoinsWon()
    {
        // The multiplier is 1.6 at level 1, 1.3 at level 2 and 1 from level 3 on. With
        // coinsWonPerEnemy 5 at level 1: 5 * 1 * 1.6 = 8, times a random factor from 1 to 1.1,
        // gives 8 to 8.8 before CharacterStats.Round.
        float normalizeValue = Managers.gameManager.currentLevel == 1 ? 1.6f : 1;
        normalizeValue = Managers.gameManager.currentLevel == 2 ? 1.3f : normalizeValue;
        coinsWon += CharacterStats.Round(coinsWonPerEnemy * Managers.gameManager.currentLevel * normalizeValue * Random.Range(1f, 1.1f));
    }

    public void AddCoinsWon()
    {
        // Moves the accumulated reward into coins and clears it, without refreshing the UI.
        coins += coinsWon;
        coinsWon = 0;
    }

    public int currentInventorySize()
    {
        return currentInventory.size;
    }

    public int currentInventoryOccupiedSlots()
    {
        int occupied = 0;

        // Counts the non-empty slots across the inventory's full size.
        for(int i = 0; i < currentInventory.size; i++)
        {
            if (!currentInventory.IsIndexEmpty(i))
                occupied++;
        }

        return occupied;
    }

    public bool HasItemType(Item.ItemType type)
    {
        return currentInventory.ContainsItemType(type);
    }

    public bool HasEmptyConsumableSlots()
    {
        // Checks the Player-tagged object's equipment, not currentEquipment.
        Equipment playerEquipment = GameObject.FindGameObjectWithTag("Player").GetComponent<Equipment>();
        return playerEquipment.HasEmptySlots();
    }
}
