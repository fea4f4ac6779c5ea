/*
 * Acts as the item catalog. LoadItems fills itemList with one template per id: weapons 0–6,
 * clothes 100–106, Extra items 200–209 and consumables 300–325. LoadSprites fills itemSprites from
 * Resources, and both run from the Inspector context menu. GetItemById and GetRandomConsumable
 * return new Item instances rebuilt from a template, so levelling a returned item leaves the
 * catalog entry unchanged. Item's constructor calls GetItemSpriteByName through
 * DataBases.itemDatabase, so itemSprites and that static reference must be set before items are
 * built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemDatabase : MonoBehaviour
{
    /// <summary>
    /// Templates in the order LoadItems adds them; lookups scan front to back, so with duplicate
    /// ids the earliest entry is used.
    /// </summary>
    public List<Item> itemList;

    /// <summary>
    /// Searched by exact name, and the names must match the prefix plus item name that the Item
    /// constructor builds.
    /// </summary>
    public Sprite[] itemSprites;

    [ContextMenu("Load sprites")]
    public void LoadSprites()
    {
        // Loads every Sprite found under Item Icons/Items inside a Resources folder, replacing the
        // previous array.
        itemSprites = Resources.LoadAll<Sprite>("Item Icons/Items");
    }

    /// <summary>
    /// Appends rather than replaces, so a second run adds a duplicate of every entry. Each
    /// weights[i] feeds attributes[i] of the new item's ItemStats.
    /// </summary>
    [ContextMenu("Load Items")]
    public void LoadItems()
    {
        // For each weapon the absolute weights add up to 1, so every point DistributePoints draws
        // lands in some slot. Here 0.6 of the points go to slot 1, 0.25 to slot 5 and 0.15 to slot
        // 6. Slot 5's weight is negative, so each point moves it by -0.2.
        itemList.Add(new Item(0, "Electric Stick", "Arma de la exploradora", Item.ItemType.Weapon, 
                    new float[8] {0, 0.6f, 0, 0, 0, -0.25f, 0.15f, 0}, Character.CharacterType.Explorer));

        // Same split as Electric Stick, with slot 0 in place of slot 1.
        itemList.Add(new Item(1, "Military Sabre", "Arma del general", Item.ItemType.Weapon, 
                    new float[8] { 0.6f, 0, 0, 0, 0, -0.25f, 0.15f, 0 }, Character.CharacterType.Military));

        // A smaller slot 5 share (0.1) and a larger slot 6 share (0.3) than the sabre.
        itemList.Add(new Item(2, "Twin Guns", "Arma de la agente", Item.ItemType.Weapon, 
                    new float[8] { 0.6f, 0, 0, 0, 0, -0.1f, 0.3f, 0 }, Character.CharacterType.Agent));

        // Slot 1 counterpart of Twin Guns.
        itemList.Add(new Item(3, "Tesla Glove", "Arma del profesor", Item.ItemType.Weapon, 
                    new float[8] { 0, 0.6f, 0, 0, 0, -0.1f, 0.3f, 0 }, Character.CharacterType.Professor));

        // Puts 0.7 on slot 1. Item.SetStatsByLevel later halves the physic and energy attack
        // amounts for ids 4, 5 and 6, this one included.
        itemList.Add(new Item(4, "Magic Staff", "Arma de la mística", Item.ItemType.Weapon, 
                    new float[8] { 0, 0.7f, 0, 0, 0, -0.2f, 0.1f, 0 }, Character.CharacterType.Mystic));

        // Slot 0 counterpart of Magic Staff, and also among the halved ids.
        itemList.Add(new Item(5, "Selfdirected Missile", "Arma del robot", Item.ItemType.Weapon, 
                    new float[8] { 0.7f, 0, 0, 0, 0, -0.2f, 0.1f, 0 }, Character.CharacterType.Robot));

        // The last halved id, with 0.6, 0.15 and 0.25 on slots 0, 5 and 6.
        itemList.Add(new Item(6, "Syringe Gun", "Arma del paramedico", Item.ItemType.Weapon, 
                    new float[8] { 0.6f, 0, 0, 0, 0, -0.15f, 0.25f, 0 }, Character.CharacterType.Paramedic));

        //EquipmentList01

        itemList.Add(new Item(100, "Explorer Hat", "Ropa de la exploradora", Item.ItemType.Clothes, 
                    new float[8] { 0, 0, 0.15f, 0.35f, 0.35f, 0, 0, 0.15f }, Character.CharacterType.Explorer));

        // Clothes, like the hat above, spread points over slots 2, 3, 4 and 7, again summing to 1.
        // Slot 4 steps by 20 per point in ItemStats, far more than the others.
        itemList.Add(new Item(101, "Military Uniform", "Ropa del general", Item.ItemType.Clothes, 
                    new float[8] { 0, 0, 0.35f, 0.15f, 0.35f, 0, 0, 0.15f }, Character.CharacterType.Military));

        // Half of the points go to slot 7.
        itemList.Add(new Item(102, "Elegant Blouse", "Ropa de la agente", Item.ItemType.Clothes, 
                    new float[8] { 0, 0, 0.25f, 0.1f, 0.15f, 0, 0, 0.5f }, Character.CharacterType.Agent));

        // Also half on slot 7, with slots 2 and 3 swapped against the blouse.
        itemList.Add(new Item(103, "Batery Backpack", "Ropa del profesor", Item.ItemType.Clothes, 
                    new float[8] { 0, 0, 0.1f, 0.25f, 0.15f, 0, 0, 0.5f }, Character.CharacterType.Professor));

        // Half of the points go to slot 3, which steps by 1.5.
        itemList.Add(new Item(104, "Mystic Sash", "Ropa de la mítica", Item.ItemType.Clothes, 
                    new float[8] { 0, 0, 0.1f, 0.5f, 0.3f, 0, 0, 0.1f }, Character.CharacterType.Mystic));

        // Mirror of Mystic Sash, with half of the points on slot 2.
        itemList.Add(new Item(105, "Pneumatic Wheel", "Rueda del robot", Item.ItemType.Clothes, 
                    new float[8] { 0, 0, 0.5f, 0.1f, 0.3f, 0, 0, 0.1f }, Character.CharacterType.Robot));

        // Splits evenly, 0.25 on each of the four slots.
        itemList.Add(new Item(106, "Medic Patch", "Ropa del paramedico", Item.ItemType.Clothes, 
                    new float[8] { 0, 0, 0.25f, 0.25f, 0.25f, 0, 0, 0.25f }, Character.CharacterType.Paramedic));

       
        //ItemList02

        itemList.Add(new Item(200, "Strength Ring", "Aumenta el ataque físico", Item.ItemType.Extra, 
                    new float[8] { 1, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        // Extra items use no point draw. GetExtraPercentage gives each non-zero slot an amount of
        // 10 to 20 by level, so these weights only choose slots and signs.
        itemList.Add(new Item(201, "Energy Ring", "Aumenta el ataque energético", Item.ItemType.Extra, 
                    new float[8] { 0, 1, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(202, "Oak Cloak", "Aumenta la defensa física", Item.ItemType.Extra, 
                    new float[8] { 0, 0, 1, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(203, "Protection Cloak", "Aumenta la defensa de energía", Item.ItemType.Extra, 
                    new float[8] { 0, 0, 0, 1, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        // The -1 weight makes GetExtraPercentage store a negative amount in slot 5, such as -15 at
        // a level ratio of 0.5.
        itemList.Add(new Item(204, "Falcon Boots", "Aumenta la velocidad de ataque", Item.ItemType.Extra, 
                    new float[8] { 0, 0, 0, 0, 0, -1, 0, 0 }, Character.CharacterType.Friends));

        // Two weighted slots move quality from 0 to 2 and then to 5. Single-slot rings end at 2,
        // so this item prices higher through SetValueByLevel.
        itemList.Add(new Item(205, "Power Ring", "Aumenta daño y defensa física", Item.ItemType.Extra, 
                    new float[8] { 1, 0, 1, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        // Also two weighted slots, so quality 5.
        itemList.Add(new Item(206, "Wisdom Ring", "Aumenta daño y defensa de energía", Item.ItemType.Extra, 
                    new float[8] { 0, 1, 0, 1, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        // Single slot, so quality 2.
        itemList.Add(new Item(207, "Fortune Necklace", "Aumenta la probabilidad de crítico", Item.ItemType.Extra, 
                    new float[8] { 0, 0, 0, 0, 0, 0, 1, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(208, "Monkey Belt", "Aumenta la probabilidad de esquiva", Item.ItemType.Extra, 
                    new float[8] { 0, 0, 0, 0, 0, 0, 0, 1 }, Character.CharacterType.Friends));

        // Gets 10 at a level ratio of 0 and 20 at a ratio of 1.
        itemList.Add(new Item(209, "Health Necklace", "Aumenta la vitalidad", Item.ItemType.Extra, 
                    new float[8] { 0, 0, 0, 0, 1, 0, 0, 0 }, Character.CharacterType.Friends));
                                                        


        //Consumables

        itemList.Add(new Item(300, "Life Potion", "Recover 40 % health", Item.ItemType.Consumable, 
                    new float[8] { 1, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));
        
        // For consumables only slot 0's weight counts: ConsumibleStats copies it into quality, so
        // 1, 0.6 or 1.4 scales the price. targetType here is Enemies, where the potion above uses
        // Friends.
        itemList.Add(new Item(301, "Acid Flask", "Reduce 40 % health", Item.ItemType.Consumable, 
                    new float[8] { 1, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        // Quality 0.6, cheaper than the 1.0 consumables at the same level.
        itemList.Add(new Item(302, "Jaguar Spirit", "Improve 40 % physic attack", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(303, "Jaguar Curse", "Reduce 40 % physic attack", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(304, "Quetzal Spirit", "Improve 40 % energy attack", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(305, "Quetzal Curse", "Reduce 40 % energy attack", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(306, "Crocodile Spirit", "Improve physic defence", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(307, "Crocodile Curse", "Reduce physic defence", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(308, "Turtle Spirit", "Improve energy defence", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(309, "Turtle Curse", "Reduce energy defence", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(310, "Falcon Spirit", "Improve 40 % attack speed", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(311, "Falcon Curse", "Reduce 40 % attack speed", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(312, "Gunpowder Jar", "Makes physic damage", Item.ItemType.Consumable, 
                    new float[8] { 1, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(313, "Grenade", "Makes multiple physic damage", Item.ItemType.Consumable, 
                    new float[8] { 1, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(314, "Electric Grenade", "Makes energy damage", Item.ItemType.Consumable, 
                    new float[8] { 1, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(315, "Tesla Grenade", "Makes multiple energy damage", Item.ItemType.Consumable, 
                    new float[8] { 1, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(316, "Smoke Bomb", "Stun an enemy", Item.ItemType.Consumable, 
                    new float[8] { 0.6f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(317, "Shark Spirit", "Invencibility", Item.ItemType.Consumable, 
                    new float[8] { 1, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        // The combined items carry 1.4, the highest consumable quality, so they cost the most at a
        // given level.
        itemList.Add(new Item(318, "Jaguar Blood", "Improve 40% physic attack + Improve 40% attack speed", Item.ItemType.Consumable, 
                    new float[8] { 1.4f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(319, "Quetzal Blood", "Improve 40% energy attack + Improve 40% attack speed", Item.ItemType.Consumable, 
                    new float[8] { 1.4f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(320, "Crocodile Blood", "Improve physic defence + Recover 40 % health", Item.ItemType.Consumable, 
                    new float[8] { 1.4f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(321, "Turtle Blood", "Improve energy defence + Recover 40 % health", Item.ItemType.Consumable, 
                    new float[8] { 1.4f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Friends));

        itemList.Add(new Item(322, "Jaguar Poison", "Reduce 40 % health + Reduce 40 % physic attack", Item.ItemType.Consumable, 
                    new float[8] { 1.4f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(323, "Quetzal Poison", "Reduce 40 % health + Reduce 40% energy attack", Item.ItemType.Consumable, 
                    new float[8] { 1.4f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        itemList.Add(new Item(324, "Crocodile Poison", "Reduce 40 % health + Reduce physic defence", Item.ItemType.Consumable, 
                    new float[8] { 1.4f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));

        // Id 325 is the top of GetRandomConsumable's range.
        itemList.Add(new Item(325, "Turtle Poison", "Reduce 40 % health + Reduce energy defence", Item.ItemType.Consumable, 
                    new float[8] { 1.4f, 0, 0, 0, 0, 0, 0, 0 }, Character.CharacterType.Enemies));


    }


//metodo para clonar elementos de la base de datos
public Item GetItemById(int id)
    {
        //Devuelve un nuevo elemento de la base de datos, ya que si devolvieramos el mismo elemento, el de la base de datos se modificaría
        foreach (Item item in itemList)
        {
            // Matches on itemId only, and the first hit is copied.
            if (item.itemId == id)
            {
                // The copy reruns the constructor, giving fresh ItemStats at level 0 with zero
                // amounts and a new icon lookup. The weights array stays shared with the template.
                // Callers still need SetLevel to give the item stats.
                return new Item(item.itemId, item.itemName, item.description, item.itemType, item.weights, item.targetType);
            }
        }

        // An unknown id is logged and gives null.
        Debug.Log("Id de item erroneo");

        return null;
    }

    public Item GetRandomConsumable()
    {
        // Integer Random.Range excludes 326, so ids 300 to 325 are equally likely, covering all 26
        // consumables. An id absent from itemList would leave tempItem null and make the next line
        // throw.
        Item tempItem = GetItemById(Random.Range(300, 326));

        // Builds a further instance from the one GetItemById already copied.
        return new Item(tempItem.itemId, tempItem.itemName, tempItem.description, tempItem.itemType, tempItem.weights, tempItem.targetType);
    }

    public Sprite GetItemSpriteByName(string itemName)
    {            
        // The first sprite with exactly that name, or null.
        return itemSprites.FirstOrDefault(itemSprite => itemSprite.name == itemName);
    }

}
