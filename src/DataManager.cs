/*
 * Moves game state, text data and document-unlock data between the running game and storage.
 * SaveGame builds a new GameData from the current level, coins, selected character ids and the
 * items held by the player and each friend, writes it with SaveBinary and sets a PlayerPrefs flag.
 * SaveDocuments does the same for the document unlock list with its own flag. The load methods
 * only replace the field with what LoadBinary or LoadFrom returns, so callers read values from
 * gameData, textsData or documentsData afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class DataManager : MonoBehaviour
{
    public GameData gameData;
    public TextsData textsData;
    public DocumentsData documentsData;
    

    private void Awake()
    {
        // Loading texts in Awake puts textsData in place before Start methods such as
        // DocumentsManager.Start, which calls UpdateTexts, read it.
        LoadTexts();
    }

    [ContextMenu("Reset PlayerPrefs")]
    public void ResetPlayerPrefs()
    {
        // Only the flags are cleared and the files stay. DocumentsManager.Start loads only when
        // DocumentsSaved equals 1, so a zero makes it skip the file.
        PlayerPrefs.SetInt("GameSaved", 0);
        PlayerPrefs.SetInt("DocumentsSaved", 0);
        PlayerPrefs.SetInt("Tutorial completed", 0);
    }

    [ContextMenu("Save Game")]
    public void SaveGame(string fileName)
    {
        // A fresh GameData on each save keeps lists from an earlier save from being appended to
        // again.
        gameData = new GameData();
        gameData.level = Managers.gameManager.currentLevel;
        gameData.coins = Managers.inventoryManager.coins;
        // The leader id goes first and the escort ids follow in array order, so index 0 of
        // charactersSelected is the leader.
        gameData.charactersSelected.Add(Managers.selectionManager.leaderId);
        gameData.charactersSelected.AddRange(Managers.selectionManager.scortIds.ToList());
        // SaveItems appends to gameData's lists, so it must run after gameData is recreated above.
        SaveItems();

        gameData.SaveBinary(fileName);
        PlayerPrefs.SetInt("GameSaved", 1);
    }

    private void SaveItems()
    {
        //Inventory
        var inventory = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().itemList;

        // The loop index is stored as the slot and empty slots (itemId -1) are skipped. Items in
        // slots 0 and 2 with slot 1 empty are saved with slots 0 and 2, not renumbered.
        for (int i = 0; i < inventory.Count; i++)
        {
            Item item = inventory[i];
            if(item.itemId != -1)
                gameData.inventory.Add(new ItemData(item.itemId, i, item.stats.level, item.stats.quality, item.GetAttributes()));
        }

        //EquipmentPlayer
        Equipment playerEquipment = GameObject.FindGameObjectWithTag("Player").GetComponent<Equipment>();
        for (int i = 0; i < playerEquipment.itemList.Count; i++)
        {
            Item item = playerEquipment.itemList[i];
            if (item.itemId != -1)
                gameData.playerEquipment.Add(new ItemData(item.itemId, i, item.stats.level, item.stats.quality, item.GetAttributes()));

        }

        //EquipmentFriends
        foreach (GameObject friend in Managers.friendsManager.friendCharacters)
        {
            Equipment equipment = friend.GetComponent<Equipment>();
            List<ItemData> charEquipment = new List<ItemData>();
            for (int i = 0; i < equipment.itemList.Count; i++)
            {
                Item item = equipment.itemList[i];
                if(equipment.itemList[i].itemId != -1)
                    charEquipment.Add(new ItemData(item.itemId, i, item.stats.level, item.stats.quality, item.GetAttributes()));

            }
            // One list is added per friend, even an empty one, so the outer index matches the
            // friend's index in friendCharacters.
            gameData.charactersEquipment.Add(charEquipment);
        }
    }

    [ContextMenu("Load Game")]
    public void LoadGame(string fileName)
    {
        gameData = GameData.LoadBinary(fileName);
    }
    [ContextMenu("Load Texts")]
    public void LoadTexts()
    {
        textsData = TextsData.LoadFrom("Texts");
    }
    [ContextMenu("Save Texts")]
    public void SaveTexts()
    {
        // Writes under "Texts2", a different name from the "Texts" that LoadTexts reads.
        textsData.SaveTo("Texts2");
    }

    [ContextMenu("Save Documents")]
    public void SaveDocuments()
    {
        documentsData = new DocumentsData();
        // Copies the first numDocuments entries, so documentsUnlockedList needs at least that
        // many.
        for (int i = 0; i < DocumentsManager.numDocuments; i ++)
        {
            documentsData.documentsUnlocked.Add(Managers.documentsManager.documentsUnlockedList[i]);
        }
        documentsData.SaveBinary("Documents");
        PlayerPrefs.SetInt("DocumentsSaved", 1);
    }
    [ContextMenu("Load Documents")]
    public void LoadDocuments()
    {
        documentsData = DocumentsData.LoadBinary("Documents");
    }
}
