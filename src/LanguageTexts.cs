/*
 * Groups all the localized texts of one language and forms one entry of
 * TextsData.languageTextsList, filled by XmlSerializer.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

//Class used to organize all texts.

[Serializable]
public class LanguageTexts {

	/// <summary>
	/// This only names the entry; lookups use the list index, not this value.
	/// </summary>
	[XmlAttribute("language")]
	public string language;

	public ButtonTexts menuButtonTexts;
	public OtherTexts otherTexts;
	public AttributesTexts attributeTexts;
	public SelectionGUITexts selectionGUITexts;
	public BattleGUITexts battleGUITexts;
	public InventoryGUITexts inventoryGUITexts;
	public List<CharacterTexts> characterTextsList;
	public List<ItemTexts> itemTextsList;
	public List<string> tutorialTextsList;
	public List<string> merchantPhrases;
	public List<string> typewritterTexts;

	/// <summary>
	/// XmlSerializer runs this parameterless constructor before it fills the fields, so these four
	/// lists start empty rather than null.
	/// </summary>
	public LanguageTexts(){
		characterTextsList = new List<CharacterTexts>();
		itemTextsList = new List<ItemTexts>();
		tutorialTextsList = new List<string>();
		merchantPhrases = new List<string>();
	}
}
