/*
 * Data for one item, and the steps that turn a catalog entry into a levelled instance. The full
 * constructor stores id, text, type, weights and target, builds ItemStats from the weights and
 * looks up an icon by a prefix chosen by type. SetLevel then fills stats for a level and tags the
 * name, and SetValueByLevel prices the item from level and quality. Attribute amounts can be
 * exported to a float list and restored from one.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Item
{
    public enum ItemType 
    {
        Whatever,
        Weapon,
        Clothes,
        Extra,
        Consumable
    };

    public string itemName;
    public int itemId;
    public string description;
    public Sprite icon;
    public ItemType itemType;
    public float[] weights;
    public ItemStats stats;
    public Character.CharacterType targetType;

    //Constructor por defecto
    public Item()
    {
        // itemId -1 marks an empty slot for Equipment and Inventory.
        itemId = -1;
    }

     public Item (int id, string name, string desc, ItemType type, float[] weights, Character.CharacterType character)
    {
        itemId = id;
        itemName = name;
        description = desc;

        // Whatever has no case, so such an item keeps a null icon, as does a name with no matching
        // sprite. A Clothes item named Medic Patch looks up Items_Character_Medic Patch.
        switch (type)
        {
            case ItemType.Weapon:
            case ItemType.Clothes:
                icon = DataBases.itemDatabase.GetItemSpriteByName("Items_Character_" + itemName);
                break;
            case ItemType.Extra:
                icon = DataBases.itemDatabase.GetItemSpriteByName("Items_Special_" + itemName);
                break;
            case ItemType.Consumable:
                icon = DataBases.itemDatabase.GetItemSpriteByName("Items_Goods_" + itemName);
                break;
        }

        itemType = type;
        this.weights = weights;
        // The weights array itself is kept by reference, while ItemStats copies each value into
        // its attributes.
        stats = new ItemStats(weights);
        targetType = character;
    }

    public void SetLevel(int level)
    {
        // Each call appends another level tag to the name, and for weapons and clothes it adds
        // points on top of earlier ones. Explorer Hat at level 3 becomes Explorer Hat (Lv. 3).
        stats.level = level;
        SetStatsByLevel(level);

        if (itemType != ItemType.Consumable)
        {
            itemName += " (Lv. " + level + ")";
        }
    }

    public void SetStatsByLevel(int level)
    {
        switch (itemType)
        {
            case ItemType.Weapon:
            case ItemType.Clothes:
                stats.DistributePoints(level);
                break;
            case ItemType.Extra:
                stats.GetExtraPercentage();
                break;
            case ItemType.Consumable:
                stats.ConsumibleStats();
                break;
        }
        
        // Ids 4, 5 and 6 get their physic and energy attack amounts halved after the points are
        // placed, so 14 becomes 7.
        if (itemId == 4 || itemId == 5 || itemId == 6)
        {
            stats.attributes[(int)CharacterStats.AttributesEnum.PhysicAttack].amount /= 2;
            stats.attributes[(int)CharacterStats.AttributesEnum.EnergyAttack].amount /= 2;
        }
    }

    public List<float> GetAttributes()
    {
        List<float> tempAttributes = new List<float>();

        for (int i = 0; i < stats.attributes.Length; i++)
        {
            tempAttributes.Add(stats.attributes[i].amount);
        }

        return tempAttributes;
    }

    public void SetAttributes(List<float> attributes)
    {
        // The list needs at least as many entries as stats.attributes, in the order GetAttributes
        // produces.
        for (int i = 0; i < stats.attributes.Length; i++)
        {
            stats.attributes[i].amount = attributes[i];
        }
    }

    public void SetValue(int value)
    {
        stats.value = value;
    }

    //El precio esta determinado por ecuacion
    public void SetValueByLevel(int valuePerLevel)
    {
        // Level times quality times valuePerLevel, passed through CharacterStats.Round. A level 4
        // weapon (quality 1) at 10 per level gives 40. A level 4 consumable with weight 0.6 gives
        // 24 before rounding.
        SetValue(CharacterStats.Round(stats.level * stats.quality * valuePerLevel));
    }
}
