// The rules that the shop phase and the music rest on, worked on the Game scene's own objects:
// item levels and values, equipment with extras, the shop, the inventory, music fades.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using Music = SoundManager.MusicEnum;

/// <summary>
/// Checks item, equipment, shop, inventory and music rules directly on the scene's objects, without
/// going through the UI.
/// </summary>
public class ItemRuleTests
{
    /// <summary>
    /// Sets the item's level first, then its value from that level with the inventory's coins per
    /// level, in the order the value rule needs.
    /// </summary>
    static Item Make(int id, int level)
    {
        Item item = DataBases.itemDatabase.GetItemById(id);
        item.SetLevel(level);
        item.SetValueByLevel(Managers.inventoryManager.coinsItemPerLevel);
        return item;
    }

    [Fact]
    public void Items_LevelsSpendPointsByWeight_ExtrasByLevel_ValuesByQuality()
    {
        using var p = new Play();
        p.NewGame();
        // The value rule checked below is round(level × quality × coins per level).
        int perLevel = Managers.inventoryManager.coinsItemPerLevel;
        Item sabre = Make(1, 7);   // weights: physic attack, attack speed (negative), critic
        // The level is appended to the item's name.
        Assert.Equal("Military Sabre (Lv. 7)", sabre.itemName);
        float[] a = sabre.GetAttributes().ToArray();
        // A sabre spends points only on attributes 0, 5 and 6.
        Assert.All(new[] { 1, 2, 3, 4, 7 }, i => Assert.Equal(0, a[i]));
        // Converts the critic amount back to points. For example, 9 gives 1 + (9−5)/2 = 3, and 17
        // gives 6 + 2 = 8.
        int critic = a[6] == 0 ? 0 : a[6] <= 5 ? 1 : a[6] <= 15 ? 1 + (int)(a[6] - 5) / 2 : 6 + (int)a[6] - 15;
        // For example, attack 8 (4 points), speed −0.4 (2 points) and critic 5 (1 point) add up to
        // level 7.
        Assert.Equal(7, a[0] / 2 + Mathf.RoundToInt(a[5] / -0.2f) + critic);   // each point: +2 attack, -0.2 s, or critic 5, +2 up to 15, +1 after
        // A sabre has quality 1, so its value is 7 × coins per level.
        Assert.Equal((1f, 7 * perLevel), (sabre.stats.quality, sabre.stats.value));

        // Seeding Random with 3 before both distributions gives the same draws, so the only
        // difference is the missile's halving.
        ItemStats plain = new ItemStats(DataBases.itemDatabase.GetItemById(5).weights);
        Random.InitState(3);
        plain.DistributePoints(6);
        Random.InitState(3);
        Assert.Equal(plain.attributes[0].amount / 2, Make(5, 6).stats.attributes[0].amount);   // the robot's missile: half attack

        Managers.gameManager.currentLevel = 20;   // extras follow the game's level: 10% to 20% over 40 levels
        Item power = Make(205, 20), boots = Make(204, 20);
        Assert.Equal(new float[] { 15, 0, 30, 0, 0, 0, 0, 0 }, power.GetAttributes());   // defences count double
        Assert.Equal(-15, boots.GetAttributes()[5]);
        Assert.Equal((5f, 2f), (power.stats.quality, boots.stats.quality));   // two weights make a better extra
        // The value uses the same rule as other items: 20 × 5 × coins per level.
        Assert.Equal(20 * 5 * perLevel, power.stats.value);

        Item potion = Make(302, 3);
        Assert.Equal("Jaguar Spirit", potion.itemName);
        // A consumable's quality is its first weight, and its value is rounded with
        // CharacterStats.Round.
        Assert.Equal(potion.weights[0], potion.stats.quality);
        Assert.Equal(CharacterStats.Round(3 * potion.weights[0] * perLevel), potion.stats.value);
    }

    [Fact]
    public void Equipment_ExtrasMultiplyTheGearWhicheverComesFirst()
    {
        using var p = new Play();
        p.ToReady();
        Managers.gameManager.currentLevel = 12;
        Equipment agent = Friends[1].GetComponent<Equipment>();
        // The test keeps a reference to the attribute array and reads it after each change, so
        // equipping must update this array in place.
        float[] stats = Stats(Friends[1]).characterAttributes;
        float physic = stats[0], energyDefence = stats[3];
        Item ring = Make(200, 12), guns = Make(2, 10), cloak = Make(203, 12);
        Assert.True(guns.stats.attributes[0].amount > 0);
        // Extras hold percents. For example, a ring amount of 12 gives a multiplier of 1.12.
        float r = 1 + ring.stats.attributes[0].amount / 100, c = 1 + cloak.stats.attributes[3].amount / 100;

        // The ring scales whatever attack the gear adds, whichever is equipped first. The sequence
        // then unequips the ring, moves it to another slot, removes the guns, and ends with
        // ClearEquipment restoring the base stats and setting every slot to -1.
        agent.EquipItemInIndex(ring, 2);
        Assert.Equal(physic * r, stats[0], 3);
        agent.EquipItemInIndex(guns, 0);
        Assert.Equal((physic + guns.stats.attributes[0].amount) * r, stats[0], 3);
        agent.EquipItemInIndex(cloak, 3);
        Assert.Equal(energyDefence * c, stats[3], 3);
        agent.UnequipItemFromIndex(2);
        Assert.Equal(physic + guns.stats.attributes[0].amount, stats[0], 3);
        agent.EquipItemInIndex(ring, 4);
        agent.UnequipItemFromIndex(0);
        Assert.Equal(physic * r, stats[0], 3);
        Assert.Equal(energyDefence * c, stats[3], 3);
        agent.ClearEquipment();
        Assert.Equal(physic, stats[0], 3);
        Assert.Equal(energyDefence, stats[3], 3);
        Assert.True(agent.itemList.All(i => i.itemId == -1));

        Equipment belt = Managers.battleManager.playerEquipment;   // no stats to apply an extra to
        belt.EquipItemInIndex(ring, 0);
        belt.EquipItemInIndex(Make(300, 12), 1);
        belt.UnequipItemFromIndex(1);
        Assert.Equal((200, -1), (belt.itemList[0].itemId, belt.itemList[1].itemId));
    }

    [Fact]
    public void Shop_CandidatesByPartyAndLevel_FirstLevelConsumable()
    {
        using var p = new Play();
        p.ToReady();
        Shop shop = Managers.inventoryManager.currentShop;
        // The party's character types are the targets that weapons and clothes must match.
        var party = Friends.Select(f => f.GetComponent<Character>().characterType).ToList();
        // Sets the level and refills the shop repeatedly, pooling every stock. Entries with id -1
        // are empty places and are dropped.
        List<Item> Stock(int level, int fills)
        {
            Managers.gameManager.currentLevel = level;
            var items = new List<Item>();
            for (int i = 0; i < fills; i++)
            {
                shop.FillShop();
                items.AddRange(shop.shopInventory.itemList);
            }
            return items.Where(i => i.itemId != -1).ToList();
        }

        // Over 20 fills at level 4: there are no extras, gear targets the party at levels 3 to 6,
        // consumables are exactly level 4, and every value follows the value rule.
        List<Item> low = Stock(4, 20);
        Assert.DoesNotContain(low, i => i.itemType == Item.ItemType.Extra);   // no extras before level 5
        Assert.All(low.Where(i => i.itemType == Item.ItemType.Weapon || i.itemType == Item.ItemType.Clothes), i =>
        {
            Assert.Contains(i.targetType, party);
            Assert.InRange(i.stats.level, 3, 6);
        });
        Assert.All(low.Where(i => i.itemType == Item.ItemType.Consumable), i => Assert.Equal(4, i.stats.level));
        Assert.All(low, i => Assert.Equal(CharacterStats.Round(i.stats.level * i.stats.quality * Managers.inventoryManager.coinsItemPerLevel), i.stats.value));
        // At level 5, 20 fills produce at least one extra.
        Assert.Contains(Stock(5, 20), i => i.itemType == Item.ItemType.Extra);

        shop.weaponProb = shop.clothesProb = 50;   // a stock with no consumables
        Assert.DoesNotContain(Stock(2, 3), i => i.itemType == Item.ItemType.Consumable);
        // At level 1 the first place still holds consumable 300 at level 1, priced at coins per
        // level. It is the only consumable in the stock, despite the 50/50 weapon and clothes
        // probabilities.
        Stock(1, 1);
        Item first = shop.shopInventory.itemList[0];
        Assert.Equal((300, 1, Managers.inventoryManager.coinsItemPerLevel), (first.itemId, first.stats.level, first.stats.value));
        Assert.Single(shop.shopInventory.itemList, i => i.itemType == Item.ItemType.Consumable);
    }

    [Fact]
    public void Shop_BuyRefusedWhenPoorOrFull()
    {
        using var p = new Play();
        p.ToShop();
        Shop shop = Managers.inventoryManager.currentShop;
        Inventory bag = Managers.inventoryManager.currentInventory;
        Item item = shop.shopInventory.itemList[3];
        int price = item.stats.value;

        // One coin short: the purchase fails, and both the stock and the coins are left unchanged.
        Managers.inventoryManager.coins = price - 1;
        Assert.False(shop.BuyItem(3));
        Assert.Same(item, shop.shopInventory.itemList[3]);
        Assert.Equal(price - 1, Managers.inventoryManager.coins);

        Managers.inventoryManager.coins = price + 10;
        // With enough coins but a full bag, the purchase also fails without taking coins or the
        // item.
        for (int i = 0; i < bag.size; i++) bag.AddItem(Make(300, 1));
        Assert.False(shop.BuyItem(3));
        Assert.Equal(price + 10, Managers.inventoryManager.coins);
        Assert.Same(item, shop.shopInventory.itemList[3]);
    }

    [Fact]
    public void Inventory_DropsOnAnotherTypesOrCharactersSlotGoBack_BuyOffWhenTheSelectionClears()
    {
        using var p = new Play();
        p.ToShop();
        p.Do("click " + ShopSlot(0));
        // Changing the tab clears the slot selected before it, so Buy turns off.
        p.Do("click OptionConsumables");   // changing the tab clears the shop's selection
        Assert.False(p.CanPress("BuyButton"));

        // The test opens the equipment of the friend the weapon is for.
        Item weapon = p.Buy(Stock.itemList.FindIndex(i => i.itemType == Item.ItemType.Weapon));
        int owner = FriendFor(weapon);
        p.Do("click OptionFriend" + (owner + 1));
        p.Do("drag " + BagSlot(0) + " ClothesSlot");   // a weapon in the clothes' slot
        Assert.False(Get<Slot>("ClothesSlot").hasItem);
        Assert.Same(weapon, Bag.itemList[0]);
        // The modulo wraps around the four friends, so owner 3 gives 0.
        Managers.friendsManager.SetFriendSelectedbyIndex((owner + 1) % 4);   // another character's equipment
        p.Do("drag " + BagSlot(0) + " WeaponSlot");
        Assert.False(Get<Slot>("WeaponSlot").hasItem);
        Assert.Same(weapon, Bag.itemList[0]);
        Managers.friendsManager.SetFriendSelectedbyIndex(owner);
        // Only the owner's weapon slot accepts the item, which becomes their first equipment
        // entry.
        p.Do("drag " + BagSlot(0) + " WeaponSlot");
        Assert.Same(weapon, Friends[owner].GetComponent<Equipment>().itemList[0]);
    }

    [Fact]
    public void Inventory_FirstFreePlace_FullRefuses_Clear()
    {
        using var p = new Play();
        p.ToReady();
        Inventory bag = Managers.inventoryManager.currentInventory;
        // AddItem returns the index it filled. Alternating items fill indices 0 to size−1 in
        // order.
        Assert.Equal(Enumerable.Range(0, bag.size), Enumerable.Range(0, bag.size).Select(i => bag.AddItem(Make(i % 2 == 0 ? 300 : 2, 1))));
        Assert.True(bag.IsFull());
        // A full bag returns −1 and does not store the item.
        Assert.Equal(-1, bag.AddItem(Make(301, 1)));
        Assert.DoesNotContain(bag.itemList, i => i.itemId == 301);
        bag.RemoveItemFromIndex(4);
        Assert.False(bag.IsFull());
        // Freeing index 4 makes it the first free place, so the next item lands there.
        Assert.Equal(4, bag.AddItem(Make(301, 1)));
        bag.AddItemToIndex(Make(303, 1), bag.size);   // past the end: ignored
        Assert.Equal(bag.size, bag.itemList.Count);
        // Item 2 counts as a weapon, while no clothes were added; clearing sets every entry back
        // to −1.
        Assert.True(bag.ContainsItemType(Item.ItemType.Weapon));
        Assert.False(bag.ContainsItemType(Item.ItemType.Clothes));
        Assert.Equal(bag.size, Managers.inventoryManager.currentInventoryOccupiedSlots());
        bag.ClearInventory();
        Assert.All(bag.itemList, i => Assert.Equal(-1, i.itemId));
        Assert.False(bag.ContainsItemType(Item.ItemType.Weapon));
    }

    [Fact]
    public void Music_FadesByStepsPerFrame_SoundOffHoldsIt_PlayAndNoMusic()
    {
        using var p = new Play();
        p.NewGame();
        p.Wait(5);   // the selection music has faded in
        SoundManager sound = Managers.soundManager;
        SoundManager.Music Track(Music m) => sound.musicList.Find(t => t.musicEnum == m);
        SoundManager.Music selection = Track(Music.SelectionMusic), battle = Track(Music.BattleMusic);
        // The transition speed is the volume change applied on each frame.
        float speed = sound.transitionSpeed;
        // After the wait, the selection music has reached its full volume.
        Assert.Equal(selection.maxVolume, selection.audioSource.volume);

        p.Do("call SoundManager.PlayTransitionMusic BattleMusic true");   // one frame runs
        // Four 0.05 s frames plus the one frame run by the call make five steps. With a speed of
        // 0.02, the battle music is at 0.1 and the selection music at its maximum minus 0.1.
        p.Wait(0.05f * 4);
        Assert.Equal(5 * speed, battle.audioSource.volume, 4);
        Assert.Equal(selection.maxVolume - 5 * speed, selection.audioSource.volume, 4);
        Assert.True(battle.increasing && selection.decreasing && battle.audioSource.isPlaying);
        // Another ceil(1 / speed) frames finish both fades and clear the increasing and decreasing
        // flags.
        p.Wait(0.05f * Mathf.Ceil(1 / speed));
        Assert.Equal((battle.maxVolume, 0f), (battle.audioSource.volume, selection.audioSource.volume));
        Assert.False(battle.increasing || selection.decreasing);

        // With sound off the music is muted, and a transition started meanwhile stays at 0.
        // Turning sound back on sets the current music straight to its maximum volume.
        p.Do("call SoundManager.TurnSound false");
        Assert.Equal(0, battle.audioSource.volume);
        p.Do("call SoundManager.PlayTransitionMusic EquipmentMusic true");
        p.Wait(0.5f);
        Assert.Equal(0, Track(Music.EquipmentMusic).audioSource.volume);
        p.Do("call SoundManager.TurnSound true");
        Assert.Equal(Track(Music.EquipmentMusic).maxVolume, Track(Music.EquipmentMusic).audioSource.volume);

        // PlayMusic switches tracks without a fade: the old track drops to 0 and the new one jumps
        // to its maximum.
        p.Do("call SoundManager.PlayMusic MenuMusic");
        Assert.Equal((0f, Track(Music.MenuMusic).maxVolume), (Track(Music.EquipmentMusic).audioSource.volume, Track(Music.MenuMusic).audioSource.volume));
        // NoMusic clears the current music and silences the menu track. With no current music,
        // turning sound off and on leaves it at 0.
        p.Do("call SoundManager.NoMusic");
        Assert.Null(sound.currentMusic);
        Assert.Equal(0, Track(Music.MenuMusic).audioSource.volume);
        p.Do("call SoundManager.TurnSound false");
        p.Do("call SoundManager.TurnSound true");
        Assert.Equal(0, Track(Music.MenuMusic).audioSource.volume);
    }
}
