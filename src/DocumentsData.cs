using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

[Serializable]
public class DocumentsData
{
    public List<bool> documentsUnlocked;
    
    public DocumentsData()
    {
        documentsUnlocked = new List<bool>();
    }
    
    /**
     * Check if a document is unlocked
     * @param n documenet number n
     * @return a boolean, true if the document is unlocked, otherwise false
     */
    public bool IsDocumentUnlocked(int n)
    {
        return documentsUnlocked[n];
    }

    /**
     * Unlock a document
     * @param n documenet number n
     */
    public void UnlockDocument(int n)
    {
        this.documentsUnlocked[n] = true;
    }

// XML methods
    /**
	 * Save the documents data to a XML file
     * @param filename path to the file to save
     **/
    public void SaveTo (string filename)
    {
        XmlSerializer serializer = new XmlSerializer (typeof(DocumentsData));
        string path = Application.persistentDataPath + "/" + filename + ".xml";
        StreamWriter writer = new StreamWriter (path);
        serializer.Serialize (writer, this);
        writer.Close ();
        Debug.Log (filename + " was saved at: " + path);
    }

    /**
     * Load the documents data from a XML file
     * @param filename path to the data file to load
     * @return the documents data loaded
     **/
    public static DocumentsData LoadFrom (string filename)
    {
        XmlSerializer serializer = new XmlSerializer (typeof(DocumentsData));
        string path = Application.persistentDataPath + "/" + filename + ".xml";
        using var stream = new FileStream (path, FileMode.Open);
        var settings = new XmlReaderSettings ();
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        using var reader = XmlReader.Create (stream, settings);
        var data = serializer.Deserialize (reader) as DocumentsData;
        reader.Close ();
        stream.Close ();
        Debug.Log (filename + " was loaded from: " + path);
        return data;
    }

// Binary methods
    /**
     * Save binary data of the documents
     * @param filename path to the file to save
     **/
    public void SaveBinary (string filename)
    {
        string path = Application.persistentDataPath + "/" + filename;
        using (Stream stream = File.Open(path, FileMode.Create)) {
                BinaryFormatter bformatter = new BinaryFormatter();
                bformatter.Serialize(stream, this);
        }
        Debug.Log ("Documents was saved in: " + path);
    }
    
    /**
     * Load binary data of the documents
     * @param filename path to the file data to load
     * @return the documents data loaded
     **/
    public static DocumentsData LoadBinary(string filename) 
	{
	    string path = Application.persistentDataPath + "/" + filename;
		Debug.Log ("Documents was loaded from: " + path);
		  using (Stream stream = File.Open(path, FileMode.Open)) {
		    var bformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		    bformatter.Binder = new SaveDataBinder(typeof(DocumentsData));
		    return (DocumentsData)bformatter.Deserialize(stream);
		  }
	}
}
