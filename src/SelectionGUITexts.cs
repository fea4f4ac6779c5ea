/*
 * Localized party selection screen labels, read from XML as part of LanguageTexts.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public class SelectionGUITexts {

	[XmlAttribute ("groupName")]
	public string groupName;

	public string chooseLeader;
	public string chooseCompanions;
	public string party;
}
