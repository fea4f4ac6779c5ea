/*
 * Localized battle screen strings; each field maps to an XML child element of the same name.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public class BattleGUITexts {

	[XmlAttribute("groupName")]
	public string groupName;

	public string selectCharacter;
	public string levelComplete;
	public string coinsWon;
}
