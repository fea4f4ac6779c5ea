// Jobs 24 to 26 of JOBS.md: texts, save data and the debug and context-menu commands.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Each test builds its own Play with `using var`, so that session is disposed when the test method
/// returns, even after a failed assertion.
/// </summary>
public class DataJobTests
{
    /// <summary>
    /// Serializes with the XmlSerializer for the static type T. Two objects give equal strings only
    /// when every field the serializer writes is equal, so the tests use the result to compare
    /// whole data objects.
    /// </summary>
    static string Xml<T>(T data)
    {
        var writer = new StringWriter();
        new XmlSerializer(typeof(T)).Serialize(writer, data);
        return writer.ToString();
    }

    /// <summary>Every string in the object's fields and lists, by its path.</summary>
    static void Leaves(object o, string path, Dictionary<string, string> into)
    {
        // Strings are recorded under the path built so far. List elements recurse with "[i]"
        // added, and other non-null, non-primitive objects recurse into each public field with
        // ".name" added, while ints, floats and bools are skipped. For example, the lore string in
        // the second entry of characterTextsList is stored under ".characterTextsList[1].lore",
        // because the caller starts the path empty.
        if (o is string s) into[path] = s;
        else if (o is IList list) for (int i = 0; i < list.Count; i++) Leaves(list[i], path + "[" + i + "]", into);
        else if (o != null && !o.GetType().IsPrimitive)
            foreach (FieldInfo f in o.GetType().GetFields()) Leaves(f.GetValue(o), path + "." + f.Name, into);
    }

    /// <summary>
    /// Checks that both languages have the same set of string paths with no blank value, then
    /// checks the per-language counts and that saving writes back an object equal to the one in
    /// memory.
    /// </summary>
    [Fact]
    public void J24_Texts_BothLanguagesComplete_SaveToWritesBackWhatItRead()
    {
        using var p = new Play();
        p.NewGame();
        TextsData texts = Managers.dataManager.textsData;
        // The test treats the first list entry as English and the second as Spanish.
        Assert.Equal(2, texts.languageTextsList.Count);
        var english = new Dictionary<string, string>();
        var spanish = new Dictionary<string, string>();
        Leaves(texts.languageTextsList[0], "", english);
        Leaves(texts.languageTextsList[1], "", spanish);
        // Both key sets are sorted before comparing, so dictionary order does not matter. A string
        // present in only one language, or a list that is longer in one language, changes the key
        // set and fails here.
        Assert.Equal(english.Keys.OrderBy(k => k), spanish.Keys.OrderBy(k => k));
        // The path is passed as the failure message, so a blank string is reported by where it
        // sits.
        Assert.All(english.Concat(spanish), t => Assert.False(string.IsNullOrWhiteSpace(t.Value), t.Key));

        // Collects the ids of every friend, melee enemy and range enemy prefab; each language must
        // have exactly one text entry per id.
        IEnumerable<int> characters = DataBases.characterDatabase.friendsPrefabsList.Concat(DataBases.characterDatabase.meleeEnemiesPrefabsList)
            .Concat(DataBases.characterDatabase.rangeEnemiesPrefabsList).Select(c => c.GetComponent<Character>().characterId);
        foreach (LanguageTexts language in texts.languageTextsList)
        {
            // Each language must have exactly 40 tutorial texts, and one typewriter text and one
            // extra text per document.
            Assert.Equal(40, language.tutorialTextsList.Count);
            Assert.Equal(DocumentsManager.numDocuments, language.typewritterTexts.Count);
            Assert.Equal(DocumentsManager.numDocuments, language.otherTexts.extraTextsList.Count);
            Assert.True(language.merchantPhrases.Count >= 2);
            // Assert.Single fails both when an id has no entry and when it has two, so duplicate
            // ids are caught too.
            Assert.All(characters, id => Assert.Single(language.characterTextsList, c => c.characterId == id));
            Assert.All(DataBases.itemDatabase.itemList, item => Assert.Single(language.itemTextsList, t => t.itemId == item.itemId));
        }

        // Application.dataPath is redirected to the test directory only inside the try block, and
        // the finally block restores it even when an assertion fails.
        string dataPath = Application.dataPath;
        try
        {
            Application.dataPath = p.Dir;
            // The save is made under dataPath, so a Resources folder is created there first.
            Directory.CreateDirectory(Path.Combine(p.Dir, "Resources"));
            p.Do("call DataManager.Save Texts");
            // The file is read back under the name "Texts2". Its XML must match the in-memory
            // texts field for field.
            Assert.Equal(Xml(texts), Xml(TextsData.LoadFrom("Texts2")));
        }
        finally { Application.dataPath = dataPath; }
    }

    [Fact]
    public void J25_SaveData_BinaryAndXmlRoundTrips_ForeignTypesRefused()
    {
        using var p = new Play();
        p.SaveFromShop();   // the game writes its save and loads it
        // The XML of the save written from the shop is the reference that every later round trip
        // must reproduce.
        string written = Xml(GameData.LoadBinary("GameData"));
        p.Do("call DataManager.SaveGame Again");   // the game's own state, saved again
        GameData again = GameData.LoadBinary("Again");
        // Saving the live game state a second time must give exactly the same data as the first
        // save.
        Assert.Equal(written, Xml(again));
        // SaveTo writes XML, which the test finds as Again.xml in the test directory. LoadFrom
        // must read back the same data that the binary loader gave.
        again.SaveTo("Again");
        Assert.True(File.Exists(Path.Combine(p.Dir, "Again.xml")));
        Assert.Equal(written, Xml(GameData.LoadFrom("Again")));

        DocumentsData documents = DocumentsData.LoadBinary("Documents");   // written by the intro document's continue
        documents.SaveTo("Documents");
        // Only the documentsUnlocked array is compared for the documents round trip.
        Assert.Equal(documents.documentsUnlocked, DocumentsData.LoadFrom("Documents").documentsUnlocked);

        // The file holds a valid binary stream whose root object is a plain dictionary, a type
        // neither loader accepts.
        using (Stream s = File.Create(Path.Combine(p.Dir, "Foreign")))
            new BinaryFormatter().Serialize(s, new Dictionary<int, int> { [1] = 2 });
        // Each loader throws SerializationException on a file whose root is another type: the
        // dictionary, a GameData file read as DocumentsData, and the reverse.
        Assert.Throws<SerializationException>(() => GameData.LoadBinary("Foreign"));
        Assert.Throws<SerializationException>(() => DocumentsData.LoadBinary("GameData"));
        Assert.Throws<SerializationException>(() => GameData.LoadBinary("Documents"));
    }

    /// <summary>
    /// Runs debug and context-menu commands through `call` and checks the state each one leaves.
    /// </summary>
    [Fact]
    public void J26_DebugAndContextMenuCommands()
    {
        using var p = new Play();
        p.NewGame();
        p.Do("click DocumentsContinue");
        // Skipping selection builds the team 0, 2, 3, 4 and goes straight to the Battle phase.
        p.Do("call GameManager.SkipSelection");
        Assert.Equal(new[] { 0, 2, 3, 4 }, Friends.Select(f => f.GetComponent<Character>().characterId));
        Assert.Equal(GameManager.GamePhase.Battle, Managers.gameManager.phase);
        // Five seconds covers the walk-in; J12 shows the Ready panel appears by then.
        p.Wait(5);
        GameObject enemy = Enemies[0];
        Stats(enemy).portraitAsociated = null;   // a character without a portrait dies all the same
        // "@" plus the enemy's spec aims the command at that object. The Enemies list drops the
        // dead enemy, going from four to three.
        p.Do("call CharacterStats.Die @" + Spec(enemy));
        Assert.Equal(3, Enemies.Count);
        p.Do("click FightButton");

        // Every generated consumable id lies between 300 and 325 inclusive. The belt's names must
        // match ConsumableSlot1 to ConsumableSlot5 in order, so the belt holds exactly five items.
        p.Do("call ConsumablesGenerator.GenerateConsumables");
        List<Item> belt = Managers.battleManager.playerEquipment.itemList;
        Assert.All(belt, i => Assert.InRange(i.itemId, 300, 325));
        Assert.Equal(belt.Select(i => i.itemName), Enumerable.Range(1, 5).Select(i => Get<Slot>("ConsumableSlot" + i).item.itemName));

        // "@Agent" names the target by its object name. Friends[1] is the agent, who ends dead,
        // inactive and without a visible portrait.
        p.Do("call CharacterStats.Die @Agent");
        Assert.True(Stats(Friends[1]).isDead);
        Assert.False(Friends[1].activeSelf || On("FriendPortrait2"));

        // Finishing the battle clears inBattle at once, while the merchant appears only after a
        // delay of up to 3.5 s.
        p.Do("call GameManager.Finish battle");
        Assert.False(BattleManager.inBattle);
        p.Wait(3.5f);
        Assert.True(On("Merchant"));

        // Loading documents reads the file saved by the continue click, in which only the first
        // document is unlocked.
        p.Do("call DataManager.Load Documents");
        Assert.Equal(new[] { true, false, false, false, false }, Managers.dataManager.documentsData.documentsUnlocked);
        TextsData texts = Managers.dataManager.textsData;
        // Loading texts replaces the object with a new instance (NotSame) whose content serializes
        // identically.
        p.Do("call DataManager.Load Texts");
        Assert.NotSame(texts, Managers.dataManager.textsData);
        Assert.Equal(Xml(texts), Xml(Managers.dataManager.textsData));
        p.Do("call DataManager.Reset PlayerPrefs");
        // PlayerPrefs.GetInt returns 0 for a missing key as well, so a reset that deletes the keys
        // also passes.
        Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("GameSaved"), PlayerPrefs.GetInt("DocumentsSaved"), PlayerPrefs.GetInt("Tutorial completed")));

        ItemDatabase items = DataBases.itemDatabase;
        // Sprites are nulled so that the command has to rebuild the array. It must end with one
        // sprite per file in Resources/Item Icons/Items.
        items.itemSprites = null;
        p.Do("call ItemDatabase.Load sprites");
        Assert.Equal(Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", "Item Icons", "Items")).Length, items.itemSprites.Length);
        int count = items.itemList.Count;
        // The list is emptied, and the reload must restore the same number of items, each with an
        // icon.
        items.itemList.Clear();
        p.Do("call ItemDatabase.Load Items");
        Assert.Equal(count, items.itemList.Count);
        Assert.All(items.itemList, i => Assert.NotNull(i.icon));

        SoundManager sound = Managers.soundManager;
        // Reversing the list gives the reorder command real work to do. Afterwards each name must
        // equal its enum's name, and the list must be sorted by name under the current culture.
        sound.soundList.Reverse();
        p.Do("call SoundManager.Reorder Sounds");
        Assert.All(sound.soundList, s => Assert.Equal(s.soundEnum.ToString(), s.soundName));
        Assert.Equal(sound.soundList.Select(s => s.soundName).OrderBy(n => n, System.StringComparer.CurrentCulture), sound.soundList.Select(s => s.soundName));
        p.Do("call SoundManager.Delete None clips");
        Assert.DoesNotContain(sound.soundList, s => s.soundEnum == SoundManager.SoundEnum.None);
        // After the reload the list must equal FXParent's child AudioSources in
        // GetComponentsInChildren order, and must not be empty.
        sound.audioSourceList.Clear();
        p.Do("call SoundManager.Load audio sources");
        Assert.Equal(sound.FXParent.GetComponentsInChildren<AudioSource>(), sound.audioSourceList);
        Assert.NotEmpty(sound.audioSourceList);
    }
}
