/*
 * Localized name and description of one item, looked up by itemId.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public class ItemTexts {

	[XmlAttribute("itemName")]
	public string itemName;

	public int itemId;
	public string itemDescription;
}
