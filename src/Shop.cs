/*
 * Stocks a shop inventory with randomly drawn gear and trades items between it and the player's
 * inventory for coins. StablishCandidatesItems must run first to build the per-type candidate
 * lists. FillShop then asks GetCanditateItem for one item per shop index; that method rolls an
 * item type against the percentage fields and copies a random candidate, and FillShop gives the
 * copy a level and a coin value. BuyItem and SellItem move coins through the inventory manager and
 * rescale the item's stored value each time it changes hands, so one value field holds both the
 * shop price and the resale price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Shop : MonoBehaviour {

    public int shopSize;
    public Inventory shopInventory;

    public int minLevel;
    public int maxLevel;

    /// <summary>
    /// Read as cumulative thresholds on a 0 to 100 roll in the order weapon, clothes, extra; any
    /// roll above their sum gives a consumable.
    /// </summary>
    [Header("Items %")]
    [Range(0f, 100f)]
    public float weaponProb;
    [Range(0f, 100f)]
    public float clothesProb;
    [Range(0f, 100f)]
    public float extraProb;
    [Range(0f, 100f)]
    public float consumableProb;

    /// <summary>
    /// BuyItem applies buyFactor to an item's value once the player owns it, and SellItem applies
    /// sellFactor once the shop owns it.
    /// </summary>
    public static float buyFactor = 1.0f / 3.0f;
    public static float sellFactor = 2.0f;

    private List<Item> _weaponCandidates;
    private List<Item> _clothesCandidates;
    private List<Item> _extrasCandidates;
    private List<Item> _consumablesCandidates;

    void Awake()
    {
        shopInventory = GetComponent<Inventory>();
    }

    /// <summary>
    /// Weapons and clothes are limited to items whose targetType is a character type currently in
    /// the party, while extras and consumables are taken from the whole database; the lists are
    /// rebuilt only when this method is called.
    /// </summary>
    public void StablishCandidatesItems()
    {
        _weaponCandidates = DataBases.itemDatabase.itemList.FindAll(t => t.itemType == Item.ItemType.Weapon && Managers.friendsManager.IsCharacterTypeInParty(t.targetType));
        _clothesCandidates = DataBases.itemDatabase.itemList.FindAll(t => t.itemType == Item.ItemType.Clothes && Managers.friendsManager.IsCharacterTypeInParty(t.targetType));
        _extrasCandidates = DataBases.itemDatabase.itemList.FindAll(t => t.itemType == Item.ItemType.Extra);
        _consumablesCandidates = DataBases.itemDatabase.itemList.FindAll(t => t.itemType == Item.ItemType.Consumable);
    }

    private Item GetRandomWeapon()
    {
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Count -
        // 1 can be picked.
        return _weaponCandidates[UnityEngine.Random.Range(0, _weaponCandidates.Count)];
    }

    private Item GetRandomClothes()
    {
        return _clothesCandidates[UnityEngine.Random.Range(0, _clothesCandidates.Count)];
    }

    private Item GetRandomExtra()
    {
        return _extrasCandidates[UnityEngine.Random.Range(0, _extrasCandidates.Count)];
    }

    private Item GetRandomConsumable()
    {
        return _consumablesCandidates[UnityEngine.Random.Range(0, _consumablesCandidates.Count)];
    }

    public Item GetCanditateItem()
    {
        // Example with weaponProb 30, clothesProb 30 and extraProb 10: a roll of 45 fails 45 <=
        // 30, passes 45 <= 60 and gives clothes; a roll of 65 gives an extra; a roll of 85 gives a
        // consumable.
        float roll = UnityEngine.Random.value * 100f;
        Item canditateItem;

        if (roll <= weaponProb)
        {
            canditateItem = GetRandomWeapon();
        }
        else if (roll <= weaponProb + clothesProb)
        {
            canditateItem = GetRandomClothes();
        }
        else if (roll <= weaponProb + clothesProb + extraProb)
        {            
            if (Managers.gameManager.currentLevel >= 5)
            {
                canditateItem = GetRandomExtra();
            }
            else
            {
                // Below level 5 an extra roll redraws the whole item type from scratch, so extras
                // never appear before level 5 and their share goes to the other types.
                canditateItem = GetCanditateItem();
            }
        }
          
        else
        {
            canditateItem = GetRandomConsumable();
        }

        // A new Item object is built from the candidate's fields so that the level and value set
        // by FillShop land on it rather than on the database entry.
        return new Item(canditateItem.itemId, canditateItem.itemName, canditateItem.description, canditateItem.itemType, canditateItem.weights, canditateItem.targetType);
    }

    public void FillShop()
    {
        // Every existing index of the shop inventory is overwritten, so the stock size follows the
        // length of itemList.
        for(int i = 0; i < shopInventory.itemList.Count; i++)
        {
            Item item = GetCanditateItem();

            switch (item.itemType)
            {
                case Item.ItemType.Weapon:
                    item.SetLevel(GetRandomLevel());
                    break;
                case Item.ItemType.Clothes:
                    item.SetLevel(GetRandomLevel());
                    break;
                case Item.ItemType.Extra:
                    item.SetLevel(Managers.gameManager.currentLevel);
                    break;
                case Item.ItemType.Consumable:
                    item.SetLevel(Managers.gameManager.currentLevel);
                    break;
            }

            // The value is set after the level because SetValueByLevel works from the level just
            // assigned.
            item.SetValueByLevel(Managers.inventoryManager.coinsItemPerLevel);

            shopInventory.AddItemToIndex(item, i);
        }

        //Shop first level consumable protection
        if(Managers.gameManager.currentLevel == 1)
        {
            // At level 1 the scan stops at the first consumable; if it reaches the last index
            // without one, slot 0 is replaced by the item with id 300, given the current level and
            // a value.
            for(int i = 0; i < shopInventory.itemList.Count; i++)
            {
                if(shopInventory.itemList[i].itemType == Item.ItemType.Consumable)
                {
                    break;
                }
                else if(i == shopInventory.itemList.Count -1)
                {
                    shopInventory.itemList[0] = DataBases.itemDatabase.GetItemById(300);
                    shopInventory.itemList[0].SetLevel(Managers.gameManager.currentLevel);
                    shopInventory.itemList[0].SetValueByLevel(Managers.inventoryManager.coinsItemPerLevel);
                }
            }
        }
    }

    public bool BuyItem(int index)
    {
        Item item = shopInventory.GetItemByIndex(index);

        // The destination check comes before the coin check and before any change, so a failed
        // purchase leaves both inventories and the coins untouched.
        if (Managers.inventoryManager.currentInventory.IsFull())
        {
            print("Inventario destino lleno");
            return false;
        }
        if (Managers.inventoryManager.coins < item.stats.value)
        {
            print("No hay suficiente dinero");
            return false;
        }
        shopInventory.RemoveItemFromIndex(index);

        Managers.inventoryManager.UpdateCoins(-item.stats.value);
        // Example: an item priced 90 costs 90 coins and afterwards holds (int)(90 / 3) = 30, the
        // amount SellItem pays back.
        item.stats.value = (int)(item.stats.value * buyFactor);
        return true;
    }

    public void SellItem(Item item)
    {
        // Coins are paid before the shop looks for a free index.
        Managers.inventoryManager.UpdateCoins(item.stats.value);

        int emptyIndex = shopInventory.AddItem(item);
        if (emptyIndex != -1)
        {
            // The value is doubled only when AddItem returned a free index; for example 30 becomes
            // 60 as the shop price and the item appears in that shop slot.
            item.stats.value = (int)(item.stats.value * sellFactor);
            Managers.inventoryGUIManager.AddItemToSlot(emptyIndex, Slot.SlotType.Shop, item);
        }
    }

    private int GetRandomLevel()
    {
        // The upper bound is maxLevel + 1 because the int overload excludes it. Example: current
        // level 3, minLevel -1, maxLevel 2 gives an offset of -1 to 2 and a level of 2 to 5,
        // clamped to 1 to 999.
        int levelOffset = UnityEngine.Random.Range(minLevel, maxLevel + 1);
        return Mathf.Clamp(Managers.gameManager.currentLevel + levelOffset, 1, 999);
    }
}
