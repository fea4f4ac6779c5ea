/*
 * Holds the localized labels for character attributes, which XmlSerializer loads as part of
 * LanguageTexts.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public class AttributesTexts {

	/// <summary>
	/// Read from an XML attribute, not from a child element.
	/// </summary>
	[XmlAttribute("groupName")]
	public string groupName;

	public string physicAttack;
	public string energyAttack;
	public string physicDefence;
	public string energyDefence;
	public string health;
	public string actionTime;
	public string critic;
	public string dodge;
	public string altCritic;
	public string altDodge;
}
