/*
 * Miscellaneous localized prompts and labels, deserialized from XML as part of LanguageTexts.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;


[Serializable]
public class OtherTexts{

	[XmlAttribute("groupName")]
	public string groupName;

	public string askTutorialText;
	public string askNewGameText;
	public string askInventoryText;
	public string university;
	public string credits;
	public string missText;
	public string fullVersionText1;
	public string fullVersionText2;
	public string fullVersionPanelText1;
	public string fullVersionPanelText2;

	/// <summary>
	/// Serialized as a wrapper element that holds one string element per entry.
	/// </summary>
	public List<string> extraTextsList;
}
