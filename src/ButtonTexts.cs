/*
 * Localized labels for menu and shop buttons, which XmlSerializer reads into
 * LanguageTexts.menuButtonTexts.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;

[Serializable]
public class ButtonTexts{

	/// <summary>
	/// Every other field is read from a child element with the field's exact name, so renaming a
	/// field stops existing XML from filling it.
	/// </summary>
	[XmlAttribute("groupName")]
	public string groupName;

	public string continueGame;
	public string startGame;
	public string documents;
	public string credits;
	public string back;
	public string continueBtn;
	public string join;
	public string leave;
	public string menu;
	public string resume;
	public string backMenu;
	public string loadGame;
	public string restartGame;
	public string buy;
	public string sell;
	public string equip;
	public string unequip;
	public string reroll;
	public string save;
	public string clickContinue;
	public string yes;
	public string no;
	public string fight;
	public string getFullVersion;
}
