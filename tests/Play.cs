// The tests' one helper: a game started through the host in a fresh temporary folder (its own
// PlayerPrefs and saves) with a fixed random seed, the host's commands, and ways to reach the scene's
// objects. Any exception during play, and any command that the host refuses, fails the test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    public readonly Host Host = new Host();
    public readonly string Dir = Directory.CreateTempSubdirectory("expedition").FullName;
    public readonly List<string> Errors = new List<string>();

    static readonly string[] Refusals = { "Error", "Refused", "There is no", "not on screen", "There are only", "Usage", "Unknown command", "has no method", "is not something", "can't be dragged" };

    /// <summary>Starts at the menu; prefs are set first, as a previous run left them.</summary>
    public Play(int seed = 1, params (string key, int value)[] prefs)
    {
        Application.persistentDataPath = Dir;
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        UnityEngine.Random.InitState(seed);
        GameManager.isLite = false;
        Check("start", Host.Start());
        Engine.onException = e => Errors.Add(e.ToString());
    }

    /// <summary>Closes and opens the game again on the same folder (saves and PlayerPrefs stay).</summary>
    public void Restart()
    {
        Check("restart", Host.Start());
        Engine.onException = e => Errors.Add(e.ToString());
    }

    public void Dispose()
    {
        GameManager.isLite = false;
        Engine.onException = e => { };
        try { Directory.Delete(Dir, true); } catch (IOException) { }
        Assert.True(Errors.Count == 0, string.Join("\n", Errors));
    }

    void Check(string command, string output)
    {
        Assert.True(Errors.Count == 0, command + " → exception during play: " + string.Join("\n", Errors));
        string refusal = Refusals.FirstOrDefault(output.Contains);
        Assert.True(refusal == null, command + " → " + output);
    }

    /// <summary>Runs a host command that must work; returns what it printed.</summary>
    public string Do(string command)
    {
        string output = Host.Execute(command);
        Check(command, output);
        return output;
    }

    public string Show() => Do("show");

    public void Wait(float seconds) => Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

    /// <summary>Waits until the typewriter has written its whole text.</summary>
    public void WaitWritten()
    {
        string before = null;
        for (int i = 0; i < 100 && Text("DocumentText") != before; i++)
        {
            before = Text("DocumentText");
            Wait(1);
        }
    }

    /// <summary>Whether show lists the button as one that can be pressed.</summary>
    public bool CanPress(string name) => Show().Contains("button " + name + " [can press]");

    public static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;

    /// <summary>Whether an object of that name is active in the scene.</summary>
    public static bool On(string name)
    {
        try { return Host.Find(name) != null; }
        catch (System.Exception) { return false; }
    }

    /// <summary>The host's name for an active object: its name and #N among the active ones so named.</summary>
    public static string Spec(GameObject g)
    {
        string name = g.name.EndsWith("(Clone)") ? g.name.Substring(0, g.name.Length - 7) : g.name;
        List<GameObject> same = Engine.SceneObjects().Where(o => o.activeInHierarchy && (o.name == name || o.name == name + "(Clone)")).ToList();
        return name + "#" + (same.IndexOf(g) + 1);
    }

    public static string Scene => Application.loadedLevelName;
    public static LanguageTexts Texts(int language = 0) => Managers.dataManager.textsData.languageTextsList[language];
    public static List<GameObject> Friends => Managers.friendsManager.friendCharacters;
    public static List<GameObject> Enemies => Managers.enemiesManager.enemyCharacters;
    public static CharacterStats Stats(GameObject g) => g.GetComponent<CharacterStats>();
    public static CharacterInAction Action(GameObject g) => g.GetComponent<CharacterInAction>();
    public static AlteredStates States(GameObject g) => g.GetComponent<AlteredStates>();

    // ---- the ways into the game that most tests share ----

    /// <summary>A new game from the menu, the tutorial declined (it was completed before).</summary>
    public void NewGame()
    {
        PlayerPrefs.SetInt("Tutorial completed", 1);
        Do("click StartButton");
        Do("click NoButton");
        Wait(1);
        Assert.Equal(Scenes.Game, Scene);
    }

    /// <summary>New game, intro document closed, the debug party (Explorer; Agent, Professor, Mystic), walked in.</summary>
    public void ToReady()
    {
        NewGame();
        Do("click DocumentsContinue");
        Do("call GameManager.SkipSelection");
        Wait(5);
    }

    public void Fight()
    {
        ToReady();
        Do("click FightButton");
        Assert.True(BattleManager.inBattle);
    }

    /// <summary>Kills every enemy through the "Die" command: the battle is won.</summary>
    public void KillEnemies()
    {
        while (Enemies.Count > 0)
            Do("call CharacterStats.Die @" + Spec(Enemies[0]));
    }

    /// <summary>A won battle (enemies killed), the merchant passed: the shop phase.</summary>
    public void ToShop()
    {
        Fight();
        KillEnemies();
        Wait(3.5f);
        Do("click MerchantContinue");
        Assert.Equal(GameManager.GamePhase.Equipment, Managers.gameManager.phase);
    }

    public static Inventory Stock => Managers.inventoryManager.currentShop.shopInventory;
    public static Inventory Bag => Managers.inventoryManager.currentInventory;
    public static int Coins => Managers.inventoryManager.coins;
    public static string ShopSlot(int i) => Spec(Managers.inventoryGUIManager.shopSlots[i]);
    public static string BagSlot(int i) => Spec(Managers.inventoryGUIManager.inventorySlots[i]);
    public static int FriendFor(Item item) => Friends.FindIndex(f => f.GetComponent<Character>().characterType == item.targetType);

    /// <summary>In the shop phase, with every item shown: buys the stock's item at that index; returns it.</summary>
    public Item Buy(int index)
    {
        Item item = Stock.itemList[index];
        Do("click OptionAll");
        Do("click " + ShopSlot(index));
        Do("click BuyButton");
        return item;
    }

    /// <summary>
    /// The first day won; in the shop the first weapon or clothes is bought and equipped by its friend,
    /// then the first consumable for friends and the first for enemies go to the belt; Save writes the
    /// game of day 2 and loads it. Returns the gear and the two consumables.
    /// </summary>
    public Item[] SaveFromShop()
    {
        ToShop();
        Item gear = Buy(Stock.itemList.FindIndex(i => i.itemType == Item.ItemType.Weapon || i.itemType == Item.ItemType.Clothes));
        Do("click OptionFriend" + (FriendFor(gear) + 1));
        Do("click " + BagSlot(0));
        Do("click EquipButton");
        Item[] bought = { gear, null, null };
        foreach (int k in new[] { 1, 2 })
        {
            Character.CharacterType target = k == 1 ? Character.CharacterType.Friends : Character.CharacterType.Enemies;
            bought[k] = Buy(Stock.itemList.FindIndex(i => i.itemType == Item.ItemType.Consumable && i.targetType == target));
            Do("click OptionConsumables");
            Do("click " + BagSlot(0));
            Do("click EquipButton");
        }
        Do("click SaveButton");
        Assert.Equal(2, Managers.gameManager.currentLevel);
        return bought;
    }

    /// <summary>
    /// A saved game of a later level, written as the game writes it (GameData file and "GameSaved"; no
    /// items; the party by default Explorer, Agent, Professor, Mystic), then the game opened again and
    /// continued from the menu.
    /// </summary>
    public void ContinueAt(int level, params int[] party)
    {
        var data = new GameData { level = level };
        data.charactersSelected.AddRange(party.Length == 0 ? new[] { 0, 2, 3, 4 } : party);
        for (int i = 0; i < 4; i++) data.charactersEquipment.Add(new List<ItemData>());
        data.SaveBinary("GameData");
        PlayerPrefs.SetInt("GameSaved", 1);
        Restart();
        Continue();
    }

    /// <summary>The menu's Continue with a saved game: the Game scene loads it.</summary>
    public void Continue()
    {
        Do("click ContinueButton");
        Wait(1);
        Assert.Equal(Scenes.Game, Scene);
    }
}
