/*
 * Localized shop and inventory screen labels, read from XML as part of LanguageTexts.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public class InventoryGUITexts {

	[XmlAttribute("groupName")]
	public string groupName;

	public string shop;
	public string inventory;
	public string consumables;
	public string selectItem;
	public string capacity;
}
