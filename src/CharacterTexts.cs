/*
 * Localized name, lore and skill texts for one character.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public class CharacterTexts {

	[XmlAttribute("characterName")]
	public string characterName;

	/// <summary>
	/// TextsData.GetCharacterTexts matches against this id to find the entry.
	/// </summary>
	public int characterId;
	public string lore;
	public string attackSkillShort;
	public string attackSkill;
	public string supportSkillShort;
	public string supportSkill;
}
