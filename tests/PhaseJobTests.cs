// Jobs 17 to 23 of JOBS.md: speed and pause, the battle's end, the shop phase, saving, story and tutorial.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PhaseJobTests
{
    /// <summary>
    /// Only shop slots that hold an item are listed, in shopSlots order, so the count equals the
    /// number of filled slots.
    /// </summary>
    static List<Item> ShownInShop() => Managers.inventoryGUIManager.shopSlots.Select(s => s.GetComponent<Slot>()).Where(s => s.hasItem).Select(s => s.item).ToList();

    [Fact]
    public void J17_SpeedAndPause_ToggleResumeRestartAndMenu()
    {
        using var p = new Play();
        p.Fight();
        p.Do("click SpeedButton");
        // One click sets both Time.timeScale and the game's speed to 3.
        Assert.Equal((3f, 3f), (Time.timeScale, Managers.gameManager.gameSpeed));
        Assert.Equal("SpeedX3", Get<Image>("SpeedButton").sprite.name);

        p.Do("click MenuButton");
        Assert.True(On("Pause"));
        Assert.Equal(0, Time.timeScale);
        float bar = Get<Image>("EnemyPortrait1/TimeBar").fillAmount;
        p.Wait(1);
        // The enemy's time bar is sampled before and after a one second pause; an equal value
        // shows the battle timers stop while timeScale is 0.
        Assert.Equal(bar, Get<Image>("EnemyPortrait1/TimeBar").fillAmount);
        p.Do("click ResumeButton");
        Assert.False(On("Pause"));
        // Resume brings back x3, not 1, so the speed outlives the pause.
        Assert.Equal(3, Time.timeScale);
        p.Do("click SpeedButton");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("SpeedX1", Get<Image>("SpeedButton").sprite.name);

        // Six seconds of battle at x1 let the friends take damage, so the full-health check after
        // the restart has something to prove.
        p.Wait(6);
        Assert.Contains(Friends, f => Stats(f).health < Stats(f).GetMaxHealth());
        p.Do("click MenuButton");
        p.Do("click RestartButton");   // loads the last save again
        // The restart reloads the save with Continue at 1 and timeScale back at 1, though the game
        // was running at x3 before.
        Assert.Equal((Scenes.Game, 1, 1f), (Scene, PlayerPrefs.GetInt("Continue"), Time.timeScale));
        Assert.Equal(GameManager.GamePhase.Battle, Managers.gameManager.phase);
        Assert.False(BattleManager.inBattle);
        Assert.All(Friends, f => Assert.Equal(Stats(f).GetMaxHealth(), Stats(f).health));
        // After the reload the test waits 5 s before pressing Fight, as the other tests do;
        // leaving from the pause goes to the menu with time at x1 and no battle.
        p.Wait(5);
        p.Do("click FightButton");
        p.Do("click MenuButton");
        p.Do("click PauseMenuButton");
        Assert.Equal((Scenes.Menu, 1f), (Scene, Time.timeScale));
        Assert.False(BattleManager.inBattle);
    }

    [Fact]
    public void J18_Victory_MerchantPanelThenTheShopPhase()
    {
        using var p = new Play();
        p.Fight();
        // The speed is raised before the kill, so the later waits count triple game time.
        p.Do("click SpeedButton");
        p.KillEnemies();
        Assert.False(BattleManager.inBattle);
        int won = Managers.inventoryManager.coinsWon, perEnemy = Managers.inventoryManager.coinsWonPerEnemy;
        // If perEnemy were 10, the range would be 4 × Round(16) up to 4 × Round(17.6). The factor
        // 4 is one payment for each of the four enemies.
        Assert.InRange(won, 4 * CharacterStats.Round(perEnemy * 1.6f), 4 * CharacterStats.Round(perEnemy * 1.6f * 1.1f));   // level 1 pays 1.6 times
        // After the victory no friend keeps a target.
        Assert.All(Friends, f => Assert.Null(f.GetComponent<CharacterInAction>().characterTarget));

        // 0.9 s at x3 is 2.7 s of game time, too early for the merchant; the next 0.2 s brings it
        // to 3.3 s.
        p.Wait(0.9f);   // 3 s of game time at x3
        Assert.False(On("Merchant"));
        p.Wait(0.2f);
        Assert.True(On("Merchant"));
        // The merchant panel also sets the speed back to x1 and its button sprite with it.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("SpeedX1", Get<Image>("SpeedButton").sprite.name);
        Assert.Equal(Texts().battleGUITexts.levelComplete.Replace("#level", "1"), Text("LevelText"));
        Assert.Equal(Texts().battleGUITexts.coinsWon.Replace("#coins", won.ToString()), Text("CoinsWon"));
        Assert.Equal(Texts().merchantPhrases[0], Text("MerchantPhrase"));

        p.Do("click MerchantContinue");
        Assert.False(On("Merchant") || On("Battle"));
        Assert.True(On("Equipment"));
        // Continuing moves the winnings into Coins and zeroes coinsWon; Coins ending equal to won
        // shows this Play started with 0 coins.
        Assert.Equal((won, 0), (Coins, Managers.inventoryManager.coinsWon));
        Assert.Equal(won.ToString(), Text("Coins"));
        // At level 1 both prices equal their per-level amounts; J21 checks the save price as 1 ×
        // coinsToSaveGamePerLevel.
        Assert.Equal((Managers.inventoryManager.coinsToRerollPerLevel).ToString(), Text("RerollPrice"));
        Assert.Equal((Managers.inventoryManager.coinsToSaveGamePerLevel).ToString(), Text("SavePrice"));
        Assert.Equal(Stock.size, ShownInShop().Count);
    }

    [Fact]
    public void J19_Defeat_GameOverPanel_LoadTheLastSaveOrGoToTheMenu()
    {
        using var p = new Play();
        p.Fight();
        // The friend specs are collected into a list first, so every Die call uses a name taken
        // before the first death.
        foreach (string friend in Friends.Select(Spec).ToList())
            p.Do("call CharacterStats.Die @" + friend);
        Assert.True(On("GameOver"));
        Assert.Equal(GameManager.GamePhase.GameOver, Managers.gameManager.phase);
        Assert.False(BattleManager.inBattle);
        Assert.True(p.CanPress("LoadGameButton"));
        p.Wait(0.5f);
        // Half a second after the game over, every skull animator must be enabled and the laugh
        // sound playing.
        Assert.All(Managers.panelManager.skullAnimators, a => Assert.True(a.enabled));
        Assert.True(Get<AudioSource>("SkullLaugh").isPlaying);

        p.Do("click LoadGameButton");
        Assert.Equal(Scenes.Game, Scene);
        Assert.Equal(GameManager.GamePhase.Battle, Managers.gameManager.phase);
        // Loading the last save brings back all four friends, active and at full health.
        Assert.Equal(4, Friends.Count(f => f.activeSelf && Stats(f).health == Stats(f).GetMaxHealth()));
        p.Wait(5);
        p.Do("click FightButton");
        // GameOver is called directly during the battle; the menu button on its panel then leaves
        // to the menu.
        p.Do("call GameManager.GameOver");
        p.Do("click GameOverMenuButton");
        Assert.Equal(Scenes.Menu, Scene);
    }

    [Fact]
    public void J20_ShopPhase_FiltersDescribeBuyEquipUnequipSellRerollDrag()
    {
        using var p = new Play();
        p.ToShop();
        int coins = Coins;
        p.Do("click OptionConsumables");
        Assert.All(ShownInShop(), i => Assert.Equal(Item.ItemType.Consumable, i.itemType));
        // The consumables filter shows the player's equipment, not a character's.
        Assert.True(On("PlayerEquipment") && !On("CharacterEquipment"));
        // gear is the first weapon or clothes in the stock, and the test needs one to exist. The
        // same index serves as the stock index and, through ShopSlot, as the slot while the filter
        // is All.
        int gear = Stock.itemList.FindIndex(i => i.itemType == Item.ItemType.Weapon || i.itemType == Item.ItemType.Clothes);
        Item item = Stock.itemList[gear];
        int friend = FriendFor(item);
        // Friend buttons are numbered from 1, so friend index 0 is OptionFriend1.
        p.Do("click OptionFriend" + (friend + 1));
        // A friend's filter keeps items of that friend's targetType, plus Extra items.
        Assert.All(ShownInShop(), i => Assert.True(i.targetType == item.targetType || i.itemType == Item.ItemType.Extra));
        Assert.True(On("CharacterEquipment"));

        p.Do("click OptionAll");
        p.Do("click " + ShopSlot(gear));
        // The name carries the level, so a level 3 item ends in " (Lv. 3)".
        Assert.Equal(Texts().itemTextsList.Find(t => t.itemId == item.itemId).itemName + " (Lv. " + item.stats.level + ")", Text("ShopItemName"));
        int price = item.stats.value;
        p.Do("click BuyButton");
        Assert.Equal(coins - price, Coins);
        Assert.Same(item, Bag.itemList[0]);
        // The bought Item itself sits in bag slot 0, its value now (int)(price * buyFactor). With
        // a price of 100 and a factor of 0.5 that is 50.
        Assert.Equal((int)(price * Shop.buyFactor), item.stats.value);
        Assert.Equal(Texts().inventoryGUITexts.capacity + " 1/" + Bag.size, Text("CapacityText"));

        CharacterStats stats = Stats(Friends[friend]);
        // Clone takes a copy, so later changes to the live array cannot alter before.
        float[] before = (float[])stats.characterAttributes.Clone();
        p.Do("click OptionFriend" + (friend + 1));
        p.Do("click " + BagSlot(0));
        p.Do("click EquipButton");
        int slot = item.itemType == Item.ItemType.Weapon ? 0 : 1;
        Assert.Same(item, Friends[friend].GetComponent<Equipment>().itemList[slot]);
        Assert.Equal(before.Select((a, i) => a + item.stats.attributes[i].amount), stats.characterAttributes);
        // Vitality is attribute index 4, shown rounded.
        Assert.Equal(CharacterStats.Round(stats.characterAttributes[4]).ToString(), Text("StatVitality"));
        p.Do("click " + (slot == 0 ? "WeaponSlot" : "ClothesSlot"));
        p.Do("click EquipButton");   // unequip
        Assert.Same(item, Bag.itemList[0]);
        Assert.Equal(before, stats.characterAttributes);

        p.Do("click OptionAll");
        p.Do("click " + BagSlot(0));
        p.Do("click SellButton");
        // Selling pays the item's new value, so with 100 and 50 the coins end 50 below the start.
        // The bag slot is then marked by itemId -1, and the stock item's value is scaled again:
        // (int)(50 * sellFactor).
        Assert.Equal(coins - price + (int)(price * Shop.buyFactor), Coins);
        Assert.Equal(-1, Bag.itemList[0].itemId);
        Assert.Equal((int)((int)(price * Shop.buyFactor) * Shop.sellFactor), Stock.itemList[gear].stats.value);

        coins = Coins;
        p.Do("click RerollButton");
        // A reroll charges rerollPrice and fills every shop slot again.
        Assert.Equal(coins - Managers.inventoryManager.rerollPrice, Coins);
        Assert.Equal(Stock.size, ShownInShop().Count);

        Item consumable = p.Buy(Stock.itemList.FindIndex(i => i.itemType == Item.ItemType.Consumable));
        p.Do("click OptionConsumables");
        // Belt slots are numbered from 1, so BeltSlot3 is index 2 of the player's equipment; the
        // bag slot is emptied.
        p.Do("drag " + BagSlot(0) + " BeltSlot3");
        Assert.Same(consumable, Managers.battleManager.playerEquipment.itemList[2]);
        Assert.Equal(-1, Bag.itemList[0].itemId);
        Assert.True(Get<Slot>("BeltSlot3").hasItem);
    }

    [Fact]
    public void J21_SaveAndGoOn_AskAboutLooseConsumables_PayAndSaveOrContinueUnpaid()
    {
        using var p = new Play();
        p.ToShop();
        Item potion = p.Buy(Stock.itemList.FindIndex(i => i.itemType == Item.ItemType.Consumable));
        int coins = Coins, price = Managers.inventoryManager.saveGamePrice;
        // At level 1 the save price is one level's worth of coinsToSaveGamePerLevel.
        Assert.Equal(1 * Managers.inventoryManager.coinsToSaveGamePerLevel, price);

        p.Do("click SaveButton");   // a consumable is left out of the belt: the question
        Assert.True(On("InventoryQuestion"));
        // No closes the question without saving; the level stays 1.
        p.Do("click QuestionNo");
        Assert.False(On("InventoryQuestion"));
        Assert.Equal(1, Managers.gameManager.currentLevel);
        p.Do("click SaveButton");
        // Yes pays the price, moves to level 2 and writes GameData with the potion first in the
        // inventory.
        p.Do("click QuestionYes");
        Assert.Equal(Scenes.Game, Scene);
        Assert.Equal((2, coins - price), (Managers.gameManager.currentLevel, Coins));
        GameData saved = GameData.LoadBinary("GameData");
        Assert.Equal((2, coins - price, potion.itemId), (saved.level, saved.coins, saved.inventory[0].id));
        p.Wait(5);
        Assert.Equal(Texts().menuButtonTexts.fight.Replace("#day", "2"), Text("FightText"));

        p.Do("click FightButton");
        // BattleFinished is called to skip the fight; 3.5 s covers the merchant's 3 s delay at x1,
        // as found in J18.
        p.Do("call GameManager.BattleFinished");
        p.Wait(3.5f);
        p.Do("click MerchantContinue");
        coins = Coins;
        // Continuing without saving asks the same question. After Yes, Continue becomes 2 and
        // coins are unchanged; the level 3 state goes to GameDataAux while GameData keeps level 2.
        p.Do("click EquipmentContinue");
        Assert.True(On("InventoryQuestion"));
        p.Do("click QuestionYes");
        Assert.Equal((2, 1), (PlayerPrefs.GetInt("Continue"), PlayerPrefs.GetInt("SkipTutorial")));
        Assert.Equal((3, coins), (Managers.gameManager.currentLevel, Coins));
        Assert.Equal(3, GameData.LoadBinary("GameDataAux").level);
        Assert.Equal(2, GameData.LoadBinary("GameData").level);
    }

    [Fact]
    public void J22_Story_DocumentsAtLevels11And40_LiteStopsAtLevel5()
    {
        using var p = new Play();
        // Continues a save of that level and wins its battle; 3.5 s later the level's end shows.
        void WinLevelFromSave(int level)
        {
            p.ContinueAt(level);
            p.Wait(5);
            p.Do("click FightButton");
            p.Do("call GameManager.BattleFinished");
            p.Wait(3.5f);
        }

        // Continuing a level 11 save opens document 1 at once.
        p.ContinueAt(11);
        Assert.True(On("Documents"));
        Assert.Equal(1, Managers.documentsManager.documentWrittenId);
        p.Wait(6);
        Assert.False(On("Ready"));   // the friends wait for the document
        p.Do("click DocumentsContinue");
        p.Wait(5);
        Assert.True(On("Ready"));
        // Reading the document stores it as unlocked in the Documents file.
        Assert.True(DocumentsData.LoadBinary("Documents").documentsUnlocked[1]);

        // Winning level 40 writes document 4 instead of opening the merchant, and its Continue
        // ends on the menu.
        WinLevelFromSave(40);
        Assert.False(On("Merchant"));
        Assert.Equal(4, Managers.documentsManager.documentWrittenId);
        p.WaitWritten();
        Assert.Equal(Texts().typewritterTexts[4], Text("DocumentText"));
        p.Do("click DocumentsContinue");
        Assert.Equal(Scenes.Menu, Scene);

        // In a lite build, winning level 5 opens the full-version panel instead of the merchant,
        // and its Back goes to the menu.
        GameManager.isLite = true;
        WinLevelFromSave(5);
        Assert.True(On("FullVersion"));
        Assert.False(On("Merchant"));
        p.Do("click FullVersion/FullVersionBack");
        Assert.Equal(Scenes.Menu, Scene);
    }

    [Fact]
    public void J23_Tutorial_LeadsThroughSelectionBattleMerchantAndShop()
    {
        using var p = new Play();
        p.Do("click StartButton");   // a first game: no question
        p.Wait(1);
        // Step checks that the tutorial box shows the tutorial text at index n.
        void Step(int n) => Assert.Equal(Texts().tutorialTextsList[n], Text("TutorialText"));
        Step(0);
        p.Do("click DocumentsContinue");
        p.Do("click CharacterPortrait#1");
        Step(1);
        p.Do("click JoinButton");
        // Each pass checks step n and then clicks Next, also after step 5, so the last click
        // closes the box, which the next line checks.
        for (int n = 2; n <= 5; n++, p.Do("click TutorialNext")) Step(n);
        Assert.False(On("TutorialBox"));
        p.Do("click SelectionContinue");
        Step(6);
        foreach (int i in new[] { 1, 2, 3 })
        {
            p.Do("click CharacterPortrait#" + i);
            p.Do("click JoinButton");
        }
        p.Do("click TutorialNext");
        p.Do("click SelectionContinue");
        Assert.False(On("TutorialBox"));
        p.Wait(5);
        Step(7);
        // While the tutorial explains the battle, time stops and the Ready element stays hidden.
        Assert.Equal(0, Time.timeScale);
        Assert.False(On("Ready"));
        p.Do("click TutorialNext");
        p.Do("click TutorialNext");
        // Two Next clicks go from step 7 to step 9; step 8 is passed without a check.
        Step(9);
        p.Do("click FriendPortrait1");
        // After step 15 the last Next hands control back: Ready shows and time runs at x1.
        for (int n = 10; n <= 15; n++, p.Do("click TutorialNext")) Step(n);
        Assert.True(On("Ready"));
        Assert.Equal(1, Time.timeScale);
        p.Do("click FightButton");
        // Pressing Fight opens step 16 and stops time again.
        Step(16);
        Assert.Equal(0, Time.timeScale);
        p.Do("click TutorialNext");
        Step(17);
        p.Do("click FriendPortrait2");
        p.Do("click EnemyPortrait2");
        Step(18);
        p.Do("click FriendPortrait3");
        p.Do("click FriendPortrait4");
        for (int n = 19; n <= 21; n++, p.Do("click TutorialNext")) Step(n);
        Assert.False(On("TutorialBox"));
        Assert.Equal(1, Time.timeScale);

        p.KillEnemies();
        p.Wait(3.5f);
        Step(22);
        p.Do("click TutorialNext");
        p.Do("click MerchantContinue");
        Step(23);
        p.Do("click TutorialNext");
        p.Do("click TutorialNext");
        Step(25);
        p.Do("click OptionConsumables");
        Step(26);
        p.Do("click OptionFriend1");
        Step(27);
        p.Do("click TutorialNext");
        p.Do("click RerollButton");
        Step(29);
        p.Do("click TutorialNext");
        p.Do("click TutorialNext");
        p.Do("click OptionConsumables");
        Step(32);
        // potion is the stock index of the cheapest consumable; OrderBy keeps stock order on ties,
        // so the lowest such index wins. First throws if the stock holds no consumable.
        int potion = Enumerable.Range(0, Stock.size).Where(i => Stock.itemList[i].itemType == Item.ItemType.Consumable).OrderBy(i => Stock.itemList[i].stats.value).First();
        // With the consumables filter on, slot positions need not match stock indexes, so the slot
        // is found by its referenceIndex.
        p.Do("click " + Spec(Managers.inventoryGUIManager.shopSlots.First(s => s.GetComponent<Slot>().referenceIndex == potion)));
        Step(33);
        p.Do("click TutorialNext");
        p.Do("click BuyButton");
        Step(35);
        p.Do("click " + BagSlot(0));
        Step(36);
        p.Do("click EquipButton");
        Step(37);
        p.Do("click TutorialNext");
        p.Do("click OptionFriend1");
        Step(39);
        // EquipmentContinue stays blocked until the last tutorial step is closed.
        Assert.False(p.CanPress("EquipmentContinue"));
        p.Do("click TutorialNext");
        Assert.False(On("TutorialBox"));
        Assert.True(p.CanPress("EquipmentContinue") && p.CanPress("SaveButton"));
        // "Tutorial completed" stays 0 through the whole tutorial and becomes 1 only when the game
        // is saved.
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial completed"));
        p.Do("click SaveButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial completed"));
    }
}
