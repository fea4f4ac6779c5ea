using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
  
[Serializable]
public class GameData {
    
	public int level; /** Current level unlocked by the player */
	public int coins; /** Numbers of coins owned by the player */ 
    
    public List<int> charactersSelected;
    public List<ItemData> inventory;
    public List<ItemData> playerEquipment;
    public List<List<ItemData>> charactersEquipment;
    
	public GameData() 
	{
        this.charactersSelected = new List<int>();
        this.inventory = new List<ItemData>();
        this.playerEquipment = new List<ItemData>();
        this.charactersEquipment = new List<List<ItemData>>();
	}
    
// XML methods
    /**
	 * Save the game data to a XML file
     * @param filename path to the file to save
     **/
    public void SaveTo (string filename)
    {
        XmlSerializer serializer = new XmlSerializer (typeof(GameData));
        string path = Application.persistentDataPath + "/" + filename + ".xml";
        StreamWriter writer = new StreamWriter (path);
        serializer.Serialize (writer, this);
        writer.Close ();
        Debug.Log (filename + " was saved at: " + path);
    }

    /**
     * Load game data from a XML file
     * @param filename path to the game data file to load
     * @return The game data loaded
     **/
    public static GameData LoadFrom (string filename)
    {
        XmlSerializer serializer = new XmlSerializer (typeof(GameData));
        string path = Application.persistentDataPath + "/" + filename + ".xml";
        using var stream = new FileStream (path, FileMode.Open);
        var settings = new XmlReaderSettings ();
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        using var reader = XmlReader.Create (stream, settings);
        var data = serializer.Deserialize (reader) as GameData;
        reader.Close ();
        stream.Close ();
        Debug.Log (filename + " was loaded from: " + path);
        return data;
    }

// Binary methods
    /**
     * Save binary data of the game
     * @param filename Path to the file to save
     **/
    public void SaveBinary (string filename)
    {
        string path = Application.persistentDataPath + "/" + filename;
        using (Stream stream = File.Open(path, FileMode.Create)) {
                BinaryFormatter bformatter = new BinaryFormatter();
                bformatter.Serialize(stream, this);
        }
        Debug.Log ("Game was saved in: " + path);
    }
    
    /**
     * Load binary data of game
     * @param filename path to the data file to load
     * @return the Game data loaded
     **/
    public static GameData LoadBinary(string filename) 
	{
	    string path = Application.persistentDataPath + "/" + filename;
		Debug.Log ("Game was loaded from: " + path);
		  using (Stream stream = File.Open(path, FileMode.Open)) {
		    var bformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		    bformatter.Binder = new SaveDataBinder(typeof(GameData), typeof(ItemData));
		    return (GameData)bformatter.Deserialize(stream);
		  }
	}
}
