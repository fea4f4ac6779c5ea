/*
 * Drives the party-selection screen in two phases. In the leader phase the choose panel lists
 * leader characters, and in the escort phase it lists the others. Clicking a portrait fills the
 * info panel, and the join button adds that character to the team slots or removes it. The party
 * itself is held as ids by Managers.selectionManager, and this class mirrors it in portraits:
 * picked characters are dimmed in the choose panel and shown in the team slots. After every join
 * or leave, CheckJoinButton and CheckContinueButton re-read that state, so they must run after the
 * selection manager has been updated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectionGUIManager : MonoBehaviour {

    // Scene
    public GameObject selectionPanelGUI;

    //Portraits Panel
    [Header ("Choose Panel")]
    public GameObject portraitsPanel;
    public GameObject characterPortraitPrefab;
    /// <summary>
    /// Currently highlighted portrait, or null when nothing is selected; a characterId of -1 on it
    /// is treated by CheckJoinButton the same as no selection.
    /// </summary>
    public Portrait selectedPortrait;

    //Info panel
    [Header ("Info Panel")]
    public Image portraitImg;
    public GameObject statsPanel;
    /// <summary>
    /// Number labels in attribute order; UpdateCharacterStatsUI writes indexes 0 to 7 from
    /// CharacterStats.characterAttributes, so the list needs at least eight entries.
    /// </summary>
    public List<Text> attributesNumbersTexts;
    public GameObject energyText, energyIcon, physicText, physicIcon;
    public Button joinButton;

    //Team Panel
    [Header ("Team Panel")]
    public Portrait leaderPortrait;
    /// <summary>
    /// Escort team slots, filled in array order by AddPortraitToTeam and emptied by setting
    /// characterId back to -1.
    /// </summary>
    public Portrait [] escortsPortraits;

    //Others
    [Header ("Others")]
    public Button continueButton;

    //Textos
    [Header ("Texts")]
    public Text chooseText;
    public Text characterNameText;
    public Text partyText;
    public Text loreText, attackText, supportText;
    public Text joinText, backText, continueText;
    /// <summary>
    /// Attribute name labels, indexed 0 to 7 in the order UpdateTexts assigns them, which matches
    /// the order of the number labels.
    /// </summary>
    public List<Text> attributesText;

    private void Start () {
        PrepareSelectionInterface ();
    }

    public void ShowSelectionGUI (bool show) {
        selectionPanelGUI.SetActive (show);
    }

    /// <summary>
    /// Old portraits and info are cleared and the selection is dropped before the buttons are
    /// rechecked, so the join button ends up disabled and the continue button reflects only the
    /// party.
    /// </summary>
    public void PrepareSelectionInterface () {
        // Destroy takes effect at the end of the frame, so the old portraits still sit under
        // portraitsPanel while the new ones are added below.
        ClearCharactersPortraits ();
        ClearInfoPanel ();

        selectedPortrait = null;

        CheckJoinButton ();
        CheckContinueButton ();

        InstantiateCharactersPortraits ();
        UpdateTexts ();
    }

    /// <summary>
    /// Pulls localized strings from the text data; attributesText must hold eight labels, ordered
    /// physicAttack, energyAttack, physicDefence, energyDefence, health, actionTime, altCritic,
    /// altDodge.
    /// </summary>
    private void UpdateTexts () {
        ButtonTexts buttonsTexts = Managers.dataManager.textsData.GetMenuButtonTexts();
        SelectionGUITexts selectionGUITexts = Managers.dataManager.textsData.GetSelectionGUITexts();
        AttributesTexts attributesTexts = Managers.dataManager.textsData.GetAttributesTexts();

        attributesText[0].text = attributesTexts.physicAttack;
        attributesText[1].text = attributesTexts.energyAttack;
        attributesText[2].text = attributesTexts.physicDefence;
        attributesText[3].text = attributesTexts.energyDefence;
        attributesText[4].text = attributesTexts.health;
        attributesText[5].text = attributesTexts.actionTime;
        attributesText[6].text = attributesTexts.altCritic;
        attributesText[7].text = attributesTexts.altDodge;

        // The choose prompt is reset to the leader text here; changeChooseText lets other code
        // replace it later.
        chooseText.text = selectionGUITexts.chooseLeader;
        partyText.text = selectionGUITexts.party;
        joinText.text = buttonsTexts.join;
        backText.text = buttonsTexts.back;
        continueText.text = buttonsTexts.continueBtn;

    }

    public void ClearCharactersPortraits () {
        foreach (Transform child in portraitsPanel.transform) {
            Destroy (child.gameObject);
        }
    }

    /// <summary>
    /// The index i is the character's position in friendsPrefabsList and is stored on the portrait;
    /// characters already in the party get their image turned off, so earlier picks still show when
    /// the panel is rebuilt.
    /// </summary>
    public void InstantiateCharactersPortraits () {
        List<GameObject> friendsInfo = DataBases.characterDatabase.friendsPrefabsList;

        for (int i = 0; i < friendsInfo.Count; i++) {
            // The leader phase lists only characters flagged isLeader, and the escort phase lists
            // only the rest; in any other phase no portrait is made. Example: with five friends,
            // two of them leaders, the leader phase shows two portraits and the escort phase
            // three.
            if (((Managers.gameManager.phase == GameManager.GamePhase.LeaderSelection && friendsInfo[i].GetComponent<Character>().isLeader))
                || ((Managers.gameManager.phase == GameManager.GamePhase.EscortSelection && !friendsInfo[i].GetComponent<Character>().isLeader))) {
                GameObject goCharacterPortrait = GameObject.Instantiate (characterPortraitPrefab);
                goCharacterPortrait.GetComponent<Portrait> ().index = i;

                goCharacterPortrait.GetComponent<Portrait> ().FillPortrait (friendsInfo[i].GetComponent<Character>());
                // SetParent keeps the world transform by default, which alters the local scale
                // under a scaled parent, so the scale is set back to 1 afterwards.
                goCharacterPortrait.transform.SetParent (portraitsPanel.transform);
                goCharacterPortrait.transform.localScale = new Vector3(1, 1, 1);

                if (Managers.selectionManager.IsCharacterIdInParty (goCharacterPortrait.GetComponent<Portrait> ().characterId)) {
                    goCharacterPortrait.GetComponent<Portrait> ().TurnPortraitImage (false);
                }
            }
        }
    }

    /// <summary>
    /// Only one portrait is highlighted at a time: the previous one is unmarked before the new one
    /// is stored, and then the info panel and join button follow the new choice.
    /// </summary>
    public void ClickOnPortrait (Portrait portrait) {

        //Deseleccionamos el anterior si existe
        if (selectedPortrait != null) {
            selectedPortrait.TurnSelectedImg (false);
        }

        selectedPortrait = portrait;
        selectedPortrait.TurnSelectedImg (true);

        FillInfoPanel (portrait);

        CheckJoinButton ();
    }

    /// <summary>
    /// Matches by characterId rather than by position, so every portrait of that character in the
    /// choose panel is switched.
    /// </summary>
    public void TurnPortrait (int id, bool on) {
        for (int i = 0; i < portraitsPanel.transform.childCount; i++) {
            //Si la id coincide, tengo que apagar/encender su imagen
            if (portraitsPanel.transform.GetChild (i).GetComponent<Portrait> ().characterId == id) {
                portraitsPanel.transform.GetChild (i).GetComponent<Portrait> ().TurnPortraitImage (on);
            }
        }
    }

    /// <summary>
    /// Returns the info panel to its empty state, which includes disabling the join button.
    /// </summary>
    public void ClearInfoPanel () {

        characterNameText.text = string.Empty;

        portraitImg.enabled = false;
        portraitImg.sprite = null;
        loreText.text = string.Empty;
        attackText.text = string.Empty;
        supportText.text = string.Empty;

        //Stats
        statsPanel.SetActive (false);

        //Botón
        joinButton.interactable = false;
    }

    /// <summary>
    /// The energy icon and text show only for characters with an energy attack, and the physic ones
    /// otherwise.
    /// </summary>
    public void UpdateCharacterStatsUI (CharacterStats stats) {

        energyIcon.SetActive (stats.HasEnergyAttack ());
        energyText.SetActive (stats.HasEnergyAttack ());

        physicIcon.SetActive (!stats.HasEnergyAttack ());
        physicText.SetActive (!stats.HasEnergyAttack ());

        // Copies attributes 0 to 7 into the number labels, skipping index 1 (the energy attack)
        // when the character has none, so that label keeps its previous text. Example: a character
        // without an energy attack fills labels 0, 2, 3, 4, 5, 6 and 7.
        for (int i = 0; i < CharacterStats.NumAttributes; i++) {
            //Salto energyAttack si no tiene
            if (i == (int)CharacterStats.AttributesEnum.EnergyAttack && !stats.HasEnergyAttack ()) {
                continue;
            }

            attributesNumbersTexts[i].text = stats.characterAttributes[i].ToString ();
        }
    }

    public void changeChooseText (string text) {
        chooseText.text = text;
    }

    /// <summary>
    /// The name, lore and skill texts are looked up in the text data by characterId, while the
    /// sprite and stats come from the friend prefab with that same id.
    /// </summary>
    public void FillInfoPanel (Portrait portrait) {

        GameObject characterPrefab = DataBases.characterDatabase.GetFriendById (portrait.characterId);

        characterNameText.text = Managers.dataManager.textsData.GetCharacterTexts(portrait.characterId).characterName;

        portraitImg.sprite = characterPrefab.GetComponent<Character>().portraitImg;
        portraitImg.enabled = true;

        // Each string passes through ReplaceColors first and then ReplaceText.
        loreText.text = ReplaceText(ReplaceColors(Managers.dataManager.textsData.GetCharacterTexts(portrait.characterId).lore));
        attackText.text = ReplaceText(ReplaceColors(Managers.dataManager.textsData.GetCharacterTexts(portrait.characterId).attackSkill));
        supportText.text = ReplaceText(ReplaceColors(Managers.dataManager.textsData.GetCharacterTexts(portrait.characterId).supportSkill));

        //Carga datos de stats
        UpdateCharacterStatsUI (characterPrefab.GetComponent<CharacterStats>());

        //Enciendo paneles
        statsPanel.SetActive (true);
    }

    /// <summary>
    /// Turns each #nl marker into a newline, so "Line one#nlLine two" becomes two lines.
    /// </summary>
    private string ReplaceText(string text) {
        text = text.Replace("#nl", "\n");

        return text;
    }

    /// <summary>
    /// Converts color markers into rich-text tags using the color database: "c_red[Fire]c_end"
    /// becomes "&lt;color=#" plus the red hex, then "&gt;Fire&lt;/color&gt;". Markers not listed
    /// here are left as written.
    /// </summary>
    private string ReplaceColors (string text) {

        text = text.Replace ("c_red[", "<color=#" + ColorDatabase.RGBToHex (DataBases.colorDatabase.red) + ">");
        text = text.Replace ("c_blue[", "<color=#" + ColorDatabase.RGBToHex (DataBases.colorDatabase.blue) + ">");
        text = text.Replace ("c_green[", "<color=#" + ColorDatabase.RGBToHex (DataBases.colorDatabase.green) + ">");
        text = text.Replace ("]c_end", "</color>");

        return text;
    }

    /// <summary>
    /// Join and leave share one button. For a party member it reads leave and is enabled only when
    /// CanLeave allows it; otherwise it reads join and follows CanJoin.
    /// </summary>
    public void CheckJoinButton () {

        //Hay un portaráit seleccionado
        if (selectedPortrait == null || selectedPortrait.characterId == -1) {
            joinButton.interactable = false;
            return;
        }

        if (Managers.selectionManager.IsCharacterIdInParty (selectedPortrait.characterId)) { //Si está en el grupo, encender leave, si puedo cambio el texto
            joinButton.interactable = Managers.selectionManager.CanLeave (selectedPortrait.characterId);
            joinButton.GetComponentInChildren<Text> ().text = Managers.dataManager.textsData.GetMenuButtonTexts().leave;
        } else { //Si no está en el grupo
            joinButton.interactable = Managers.selectionManager.CanJoin (selectedPortrait.characterId);
            joinButton.GetComponentInChildren<Text> ().text = Managers.dataManager.textsData.GetMenuButtonTexts().join;
        }
    }

    /// <summary>
    /// Toggles the selected character in or out of the party. The selection manager is updated
    /// first, then the choose-panel image, the team slots and the buttons, because both Check
    /// methods read the manager's state.
    /// </summary>
    public void ClickOnJoinOrLeave () {
        Managers.tutorialManager.TutorialAction(TutorialManager.TutorialEvents.ClickOnPortrait);

        if (Managers.selectionManager.IsCharacterIdInParty (selectedPortrait.characterId)) {
            if(selectedPortrait.isLeaderPortrait) {
                Managers.selectionManager.RemoveLeader();
            }
            else 
            {
                Managers.selectionManager.RemoveIdFromScorts(selectedPortrait.characterId);
            }

            // This runs before RemovePortraitFromTeam, which resets the selected portrait's id to
            // -1 when that portrait is the team slot being emptied.
            TurnPortrait (selectedPortrait.characterId, true);
            RemovePortraitFromTeam();
            
            // The selected portrait was the emptied team slot itself, so no character is left to
            // describe.
            if (selectedPortrait.characterId == -1) {
                ClearInfoPanel ();
            }
            
            CheckJoinButton ();
            CheckContinueButton ();
        } else {
            
            // A new leader replaces any current one: the old leader's portrait in the choose panel
            // is switched back on before leaderId is overwritten.
            if(selectedPortrait.isLeaderPortrait) {
                TurnPortrait(Managers.selectionManager.leaderId, true);
                Managers.selectionManager.AddLeaderId(selectedPortrait.characterId);
            }
            else 
            {
                Managers.selectionManager.AddScortId(selectedPortrait.characterId);
            }
            
            AddPortraitToTeam();
            TurnPortrait(selectedPortrait.characterId, false);
            CheckJoinButton ();
            CheckContinueButton ();
        }

        Managers.soundManager.PlayButtonSound();
    }
    
    

    /// <summary>
    /// In the leader phase the single leader slot is overwritten. In the escort phase the first
    /// slot whose IsEmpty is true is used, and if no slot is empty nothing is shown.
    /// </summary>
    public void AddPortraitToTeam () {

        if (Managers.gameManager.phase == GameManager.GamePhase.LeaderSelection) {
            leaderPortrait.characterId = selectedPortrait.characterId;
            leaderPortrait.GetComponent<Image> ().sprite = selectedPortrait.characterImg.sprite;
            leaderPortrait.GetComponent<Image> ().enabled = true;
        } else {
            foreach (Portrait p in escortsPortraits) {
                if (p.IsEmpty ()) {
                    p.characterId = selectedPortrait.characterId;
                    p.GetComponent<Image> ().sprite = selectedPortrait.characterImg.sprite;
                    p.GetComponent<Image> ().enabled = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Empties the leader slot in the leader phase, or in the escort phase the first escort slot
    /// holding the selected id.
    /// </summary>
    public void RemovePortraitFromTeam () {
        if (Managers.gameManager.phase == GameManager.GamePhase.LeaderSelection) {
            leaderPortrait.characterId = -1;
            leaderPortrait.GetComponent<Image> ().enabled = false;
        } else {
            foreach (Portrait p in escortsPortraits) {
                //La id del retrato tiene que coincidir con la que estoy quitando
                if (p.characterId == selectedPortrait.characterId) {
                    p.characterId = -1;
                    p.GetComponent<Image> ().enabled = false;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Back steps from escort selection to leader selection, and from leader selection to the menu;
    /// in any other phase it only hides the tutorial box, unmarks the selection and plays the
    /// sound.
    /// </summary>
    public void ClickOnBack () {
        Managers.tutorialManager.HideTutorialBox();

        if (selectedPortrait != null) {
            selectedPortrait.TurnSelectedImg (false);
        }

        switch (Managers.gameManager.phase) {
            case GameManager.GamePhase.EscortSelection:
                Managers.gameManager.ChangeToLeaderSelectionPhase ();
                break;
            case GameManager.GamePhase.LeaderSelection:
                //Volvemos al menú
                Managers.sceneManager.GoToMenu();
                break;
        }

        Managers.soundManager.PlayButtonSound();
    }

    /// <summary>
    /// The leader phase needs only a leader, while the escort phase needs the leader plus every
    /// escort slot filled.
    /// </summary>
    public void CheckContinueButton () {
        continueButton.interactable = Managers.gameManager.phase == GameManager.GamePhase.LeaderSelection ? Managers.selectionManager.HasLeader () : Managers.selectionManager.TeamComplete ();
    }

    /// <summary>
    /// From leader selection the game moves to escort selection and starts tutorial step 6; from
    /// any other phase it moves to battle.
    /// </summary>
    public void ClickOnContinue () {
        if (selectedPortrait != null) {
            selectedPortrait.TurnSelectedImg (false);
        }

        if (Managers.gameManager.phase == GameManager.GamePhase.LeaderSelection) {
            Managers.gameManager.ChangeToScortSelectionPhase ();
            Managers.tutorialManager.StartTutorialStep(6);
        }
        else 
        {
            Managers.gameManager.ChangeToBattlePhase();            
        }

        if (selectedPortrait != null) {
            selectedPortrait.TurnSelectedImg (false);
        }

        Managers.soundManager.PlayButtonSound();
    }

}
