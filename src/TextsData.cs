/*
 * Root of the localization XML: a list of LanguageTexts with one entry per language, written by
 * SaveTo and read by LoadFrom. Each getter indexes that list with the PlayerPrefs Language value,
 * which GetInt returns as 0 when the key is unset. It then returns one group or one string of that
 * language.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class TextsData {

	public List<LanguageTexts> languageTextsList;

	public TextsData() {
		languageTextsList = new List<LanguageTexts>();
	}

	public void SaveTo(string filename){
		XmlSerializer serializer = new XmlSerializer(typeof(TextsData));		
		// Writes under the project's Resources folder, where Resources.Load in LoadFrom can later
		// find the file by the same name without the extension.
		string filepath = Application.dataPath + "/Resources/" + filename + ".xml";
		var stream = new StreamWriter(filepath);
		serializer.Serialize(stream, this);
		stream.Close();
		Debug.Log(filename + " was saved at: " + filepath);
	}

	public static TextsData LoadFrom(string filename){
		// Resources.Load takes the name without the .xml extension; if no such asset exists, xml
		// is null.
		TextAsset xml = (TextAsset) Resources.Load(filename, typeof(TextAsset));
		XmlSerializer serializer = new XmlSerializer(typeof(TextsData));
		using(var stream = new StringReader(xml.text))
			return serializer.Deserialize(stream) as TextsData;
	}

	public ButtonTexts GetMenuButtonTexts(){
		return languageTextsList[PlayerPrefs.GetInt("Language")].menuButtonTexts;
	}

	public SelectionGUITexts GetSelectionGUITexts(){
		return languageTextsList[PlayerPrefs.GetInt("Language")].selectionGUITexts;	
	}

	public BattleGUITexts GetBattleGUITexts(){
		return languageTextsList[PlayerPrefs.GetInt("Language")].battleGUITexts;	
	}

	public InventoryGUITexts GetInventoryGUITexts(){
		return languageTextsList[PlayerPrefs.GetInt("Language")].inventoryGUITexts;	
	}

	public CharacterTexts GetCharacterTexts(int id){
		List<CharacterTexts> characterTextsList = languageTextsList[PlayerPrefs.GetInt("Language")].characterTextsList;
		// Find returns null when no entry has this id.
		return characterTextsList.Find(t => t.characterId == id);
	}

	public ItemTexts GetItemTexts(int id){
		List<ItemTexts> itemTextsList = languageTextsList[PlayerPrefs.GetInt("Language")].itemTextsList;
		return itemTextsList.Find(t => t.itemId == id);
	}

	public AttributesTexts GetAttributesTexts(){
		return languageTextsList[PlayerPrefs.GetInt("Language")].attributeTexts;	
	}

	public string GetFirstMerchantPhrase(){
		return languageTextsList[PlayerPrefs.GetInt("Language")].merchantPhrases[0];
	}

	public string GetRandomMerchantPhrase(){
		List<string> phrases = languageTextsList[PlayerPrefs.GetInt("Language")].merchantPhrases;
		// The integer form of Random.Range excludes the max, so index 0, the first phrase, is
		// never chosen. With 4 phrases the result is 1, 2 or 3.
		return phrases[UnityEngine.Random.Range(1, phrases.Count)];
	}

	public string GetTutorialText(int n){
		return languageTextsList[PlayerPrefs.GetInt("Language")].tutorialTextsList[n];
	}

	public string GetTypewritterTexts(int n){
		return languageTextsList[PlayerPrefs.GetInt("Language")].typewritterTexts[n];
	}

	public OtherTexts GetOtherTexts(){
		return languageTextsList[PlayerPrefs.GetInt("Language")].otherTexts;
	}
}
