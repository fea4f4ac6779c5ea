/*
 * Drives the battle screen: fighter portraits and their info panels, the consumable slots with
 * dragging potions onto targets, and floating damage, healing and miss numbers. PreparePortraits
 * links each friend's CharacterStats to its portrait through portraitAsociated, and
 * UpdateEnemyPortraits does the same for enemies later, so that selection and stat refreshes can
 * find a portrait from a character. A drag takes the potion out of its slot and the player's
 * equipment at once; EndDragSlot either applies it to a valid target, found by a touch raycast or
 * the hovered portrait, or puts it back through ReturnDraggedItem. Battle numbers come from a
 * fixed pool of inactive objects, so nothing is drawn when the pool is used up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BattleGUIManager : MonoBehaviour {

    public GameObject battlePanelGUI;

    [Header("Battle Num")]
    public const int MaxBattleNum = 30;
    public List<GameObject> batlleNumPool;

    [Header("Portraits")]
    public List<Portrait> friendsPortraits;
    public List<Portrait> enemiesPortraits;
    public Portrait friendPortraitSelected;
    public Portrait enemyPortraitSelected;
    public Portrait portraitOn;

    [Header("Info Panels")]
    public CharacterInfoPanel friendInfoPanel;
    public CharacterInfoPanel enemyInfoPanel;
    public List<Text> leyendAttributesTexts;

    [Header("Consumables")]
    public List<Slot> consumablesSlots;
    public Text consumableInfoText;
    /// <summary>
    /// draggedItemImg, draggingConsumable, draggedConsumable and _draggedSlot make up the drag
    /// state; DragSlot sets all of them and StopDragConsumable resets all of them.
    /// </summary>
    public Image draggedItemImg;
    public bool draggingConsumable;
    public Item draggedConsumable;
    private Slot _draggedSlot;
    private Slot _consumableSlotSelected;    

    [Header("Game over")]
    public GameObject gameOverPanel;

    [Header("Buttons")]
    public Text menuBtnText;
    public GameObject speedButton;
    
    // Use this for initialization
    void Start () {
        UpdateTexts();
    }
	
	// Update is called once per frame
	void Update () {

        //Drag Consumable     
        if (draggingConsumable)
        {
            // The dragged icon follows the mouse position every frame until StopDragConsumable
            // clears draggingConsumable.
            draggedItemImg.GetComponent<RectTransform>().position = Input.mousePosition;
        }
    }

    public void ShowBattleGUI(bool show)
    {
        battlePanelGUI.SetActive(show);
    }

    private void UpdateTexts()
    {
        menuBtnText.text = Managers.dataManager.textsData.GetMenuButtonTexts().menu;

        // The legend indices 0 to 7 follow the attribute order that UpdateCharacterStats uses: 1
        // is energy attack, 4 health and 5 action time.
        AttributesTexts attributesTexts = Managers.dataManager.textsData.GetAttributesTexts();

        leyendAttributesTexts[0].text = attributesTexts.physicAttack;
        leyendAttributesTexts[1].text = attributesTexts.energyAttack;
        leyendAttributesTexts[2].text = attributesTexts.physicDefence;
        leyendAttributesTexts[3].text = attributesTexts.energyDefence;
        leyendAttributesTexts[4].text = attributesTexts.health;
        leyendAttributesTexts[5].text = attributesTexts.actionTime;
        leyendAttributesTexts[6].text = attributesTexts.critic;
        leyendAttributesTexts[7].text = attributesTexts.dodge;
    }

    public void PrepareBattleGUI()
    {
        // Selections, the chosen consumable slot and the portraits are reset in this order before
        // a new battle, so no info panel or highlight from the previous fight stays on screen.
        ClearSelectionInGUI();

        UnselectSlot();

        PreparePortraits();
    }

    #region Characters selection

    public void ClearSelectionInGUI()
    {
        friendInfoPanel.ClearPanel();
        enemyInfoPanel.ClearPanel();

        // The null checks let this run when nothing is selected, for example on the first battle.
        if (friendPortraitSelected != null)
        {
            friendPortraitSelected.TurnSelectedImg(false);
            friendPortraitSelected = null;
        }

        if (enemyPortraitSelected != null)
        {
            enemyPortraitSelected.TurnSelectedImg(false);
            enemyPortraitSelected = null;
        }

        Managers.friendsManager.HideSelectedImg();
        Managers.enemiesManager.HideSelectedImg();
    }

    public void FillCharacterInfo(GameObject character)
    {
        if (character.GetComponent<Character>().isFriend())
        {
            friendInfoPanel.FillPanel(character);
        }
        else
        {
            enemyInfoPanel.FillPanel(character);
        }
    }

    public void CheckInfoState(CharacterStats stats)
    {
        // The reference comparison refreshes only a panel that is showing this exact
        // CharacterStats; stats of a character that is not shown are ignored.
        if (stats == friendInfoPanel.statsShown)
        {
            friendInfoPanel.UpdateCharacterStats(stats);
        }
        else if (stats == enemyInfoPanel.statsShown)
        {
            enemyInfoPanel.UpdateCharacterStats(stats);
        }
    }
    #endregion
    #region Button clicks

    public void ClickOnSpeed()
    {
        Managers.gameManager.TurnGameSpeed();
        Managers.soundManager.PlayButtonSound();
    }

    public void RestoreToggleButtons()
    {
        speedButton.GetComponent<ToggleButton>().RestoreButton();
    }
    #endregion
    #region Portraits

    public void PreparePortraits()
    {
        //The player can only controls a maximum of 4 friend characters.
        for(int i = 0; i < 4; i++)
        {
            // Exactly four friend portraits are filled, so friendCharacters must hold at least
            // four entries; storing the portrait in portraitAsociated is what lets
            // SelectPortraitCharacter find it later.
            friendsPortraits[i].gameObject.SetActive(true);

            friendsPortraits[i].UpdatePortraitHealth(0.0f);
            friendsPortraits[i].HideTargetImg();
            friendsPortraits[i].ResetStatesImg();
            friendsPortraits[i].FillPortrait(Managers.friendsManager.friendCharacters[i].GetComponent<Character>());

            Managers.friendsManager.friendCharacters[i].GetComponent<CharacterStats>().portraitAsociated = friendsPortraits[i];

            friendsPortraits[i].ResetTimeBar();
        }

        //Hide enemies portrait
        for (int i = 0; i < 4; i++)
        {
            // Enemy portraits start hidden and cleared; UpdateEnemyPortraits shows and fills them
            // once the enemy characters exist.
            enemiesPortraits[i].gameObject.SetActive(false);

            enemiesPortraits[i].UpdatePortraitHealth(0.0f);
            enemiesPortraits[i].HideTargetImg();
            enemiesPortraits[i].ResetStatesImg();

            enemiesPortraits[i].ResetTimeBar();
        }
    }

    public void UpdateEnemyPortraits()
    {
        for (int i = 0; i < 4; i++)
        {
            enemiesPortraits[i].gameObject.SetActive(true);
            enemiesPortraits[i].FillPortrait(Managers.enemiesManager.enemyCharacters[i].GetComponent<Character>());

            Managers.enemiesManager.enemyCharacters[i].GetComponent<CharacterStats>().portraitAsociated = enemiesPortraits[i];
        }
    }

    public void EnterPortrait(Portrait portrait)
    {
        // portraitOn is the drop target that EndDragSlot checks when a potion is released over a
        // portrait.
        portraitOn = portrait;
    }

    public void ExitPortrait()
    {
        portraitOn = null;
    }

    public void ClickOnPortrait(Portrait portrait)
    {
        GameObject character = portrait.characterObj;

        // The click is routed by side to the battle manager rather than selecting the portrait
        // here.
        if (character.GetComponent<Character>().isFriend())
        {
            Managers.battleManager.SelectCharacterFriend(character);
        }
        else
        {
            Managers.battleManager.SelectCharacterEnemy(character);
        }
    }

    public void SelectPortraitCharacter(GameObject characterObj)
    {
        Portrait portrait = characterObj.GetComponent<CharacterStats>().portraitAsociated;

        // Friends and enemies keep separate selections, so picking a friend clears only the
        // previous friend highlight and one friend and one enemy can stay selected together.
        if (characterObj.GetComponent<Character>().isFriend())
        {
            if (friendPortraitSelected != null)
            {
                friendPortraitSelected.TurnSelectedImg(false);
            }

            friendPortraitSelected = portrait;
            friendPortraitSelected.TurnSelectedImg(true);
            Managers.friendsManager.PutSelectedImg(characterObj);
        }
        else
        {
            if (enemyPortraitSelected != null)
            {
                enemyPortraitSelected.TurnSelectedImg(false);
            }

            enemyPortraitSelected = portrait;
            enemyPortraitSelected.TurnSelectedImg(true);
            Managers.enemiesManager.PutSelectedImg(characterObj);
        }

        FillCharacterInfo(characterObj);
    }
    #endregion
    #region Consumables slots and Drag management

    public void FillConsumablesSlots()
    {
        for (int i = 0; i < consumablesSlots.Count; i++)
        {
            // Consumable slot i shows equipment index i, and an itemId of -1 marks that index as
            // empty, which clears the slot.
            if (Managers.battleManager.playerEquipment.GetItemByIndex(i).itemId != -1)
            {
                AddConsumableToSlot(consumablesSlots[i], Managers.battleManager.playerEquipment.GetItemByIndex(i));
            }
            else
            {
                RemoveItemFromSlot(consumablesSlots[i]);
            }
        }
    }

    public void AddConsumableToSlot(int slotIndex, Item item)
    {
        // Both overloads end here and find the slot by index, so a Slot passed in must have a
        // slotIndex equal to its position in consumablesSlots.
        consumablesSlots[slotIndex].GetComponent<Slot>().FillSlot(item);
    }

    public void AddConsumableToSlot(Slot slot, Item item)
    {
        AddConsumableToSlot(slot.slotIndex, item);
    }

    public void RemoveItemFromSlot(int slotIndex)
    {
        consumablesSlots[slotIndex].GetComponent<Slot>().ClearSlot();
    }

    public void RemoveItemFromSlot(Slot slot)
    {
        RemoveItemFromSlot(slot.slotIndex);
    }

    public void ClickOnSlot(Slot clickedSlot)
    {
        if(_consumableSlotSelected != null)
        {
            _consumableSlotSelected.ShowSelectedImg(false);
        }

        _consumableSlotSelected = clickedSlot;
        _consumableSlotSelected.ShowSelectedImg(true);

        // An empty slot can still be selected; it just clears the description text.
        if (_consumableSlotSelected.hasItem)
        {
            string description = Managers.dataManager.textsData.GetItemTexts(clickedSlot.item.itemId).itemDescription;

            description = Replaces(description);
            
            consumableInfoText.text = description;
        }
        else
        {
            consumableInfoText.text = String.Empty;
        }

        Managers.soundManager.PlayClip(SoundManager.SoundEnum.ClickOnPortrait);
    }

    public string Replaces(string text)
    {        
        // Placeholders become live numbers from ConsumableEffect. For example, a consumablesfactor
        // of 0.25 turns #percentage into 25, and "c_red[Burn]c_end" becomes a rich-text color tag
        // around Burn.
        text = text.Replace("#defence", ((int)ConsumableEffect.calculateConsumableDefence()).ToString());
        text = text.Replace("#damage", ((int)ConsumableEffect.calculateConsumableDamage(false)).ToString());
        text = text.Replace("#mdamage", ((int)ConsumableEffect.calculateConsumableDamage(true)).ToString());        
        text = text.Replace("#percentage", (ConsumableEffect.consumablesfactor * 100.0f).ToString());
        text = text.Replace("c_red[", "<color=#" + ColorDatabase.RGBToHex(DataBases.colorDatabase.red) + ">");
        text = text.Replace("c_blue[", "<color=#" + ColorDatabase.RGBToHex(DataBases.colorDatabase.blue) + ">");
        text = text.Replace("]c_end", "</color>");

        return text;
    }

    public void UnselectSlot()
    {
        if (_consumableSlotSelected != null)
        {
            _consumableSlotSelected.ShowSelectedImg(false);
        }

        _consumableSlotSelected = null;
        consumableInfoText.text = String.Empty;
    }

    public void DragSlot(Slot slot)
    {
        // Starting a drag is refused while another drag is running or when the slot is empty, so
        // the drag state always refers to a single item.
        if (!draggingConsumable && slot.hasItem)
        {
            draggingConsumable = true;
            draggedConsumable = slot.item;

            draggedItemImg.GetComponent<RectTransform>().position = Input.mousePosition;
            draggedItemImg.sprite = slot.item.icon;
            draggedItemImg.enabled = true;

            _draggedSlot = slot;
            // The potion leaves both the slot and the equipment as soon as the drag starts;
            // ReturnDraggedItem restores both if the drop is not accepted.
            RemoveItemFromSlot(slot.slotIndex);
            Managers.battleManager.playerEquipment.UnequipItemFromIndex(slot.slotIndex);
        }
    }

    public void EndDragSlot(GameObject slotObj)
    {
        if (draggingConsumable)
        {
            // Outside a battle no target is checked and the potion always goes back to its slot.
            if (BattleManager.inBattle)
            {
                //TOUCH
                for (int i = 0; i < Input.touchCount; i++)
                {
                    //When touch ended..
                    if (Input.GetTouch(i).phase == TouchPhase.Ended)
                    {
                        // A raycast with a zero direction only tests the point under the touch, so
                        // it returns the 2D collider at the place the finger was lifted, if any.
                        Vector2 lTPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
                        RaycastHit2D hitInformation = Physics2D.Raycast(lTPos, Vector2.zero);

                        if (hitInformation.collider != null)
                        {
                            // Friends accept any consumable whose targetType is not Enemies, and
                            // enemies accept only those whose targetType is Enemies. An accepted
                            // drop uses up the potion, which is not returned to the slot.
                            if ((hitInformation.collider.tag == "Friend" && draggedConsumable.targetType != Character.CharacterType.Enemies) ||
                                (hitInformation.collider.tag == "Enemy" && draggedConsumable.targetType == Character.CharacterType.Enemies))
                            {
                                hitInformation.collider.gameObject.GetComponent<CharacterStats>().ApplyConsumableEffect(draggedConsumable.itemId);
                                StopDragConsumable();
                                UnselectSlot();
                                return;
                            }
                        }
                    }
                }

                //PORTRAITS
                if (portraitOn != null)
                {
                    // When no touch hit a valid target, the hovered portrait is tried under the
                    // same friend and enemy rule.
                    if ((portraitOn.characterObj.tag == "Friend" && draggedConsumable.targetType != Character.CharacterType.Enemies) ||
                       (portraitOn.characterObj.tag == "Enemy" && draggedConsumable.targetType == Character.CharacterType.Enemies))
                    {
                        portraitOn.characterObj.GetComponent<CharacterStats>().ApplyConsumableEffect(draggedConsumable.itemId);
                        StopDragConsumable();
                        UnselectSlot();
                        return;
                    }
                }
            }

            // Reached when no target accepted the potion, including when nothing was hovered.
            ReturnDraggedItem();
        }
    }


    public void StopDragConsumable()
    {
        draggedItemImg.enabled = false;
        draggedItemImg.sprite = null;
        _draggedSlot = null;
        draggingConsumable = false;
        draggedConsumable = null;
    }

    /// <summary>
    /// _draggedSlot and draggedConsumable are used before StopDragConsumable clears them, so that
    /// call has to come last.
    /// </summary>
    public void ReturnDraggedItem()
    {
        AddConsumableToSlot(_draggedSlot, draggedConsumable);
        Managers.battleManager.playerEquipment.EquipItemInIndex(draggedConsumable, _draggedSlot.slotIndex);

        StopDragConsumable();
    }
    #endregion
    #region Battle Num 

    public void CreateDamageBattleNum(int amount, CharacterStats.DamageType damageType, GameObject launcher, bool isCritic)
    {
        GameObject battleNum = GetFreeBattleNum();
        // The launcher's world origin is turned into screen coordinates because the battle number
        // is a UI element placed by RectTransform position.
        Vector3 position = Camera.main.WorldToScreenPoint(launcher.transform.TransformPoint(Vector3.zero));
        // Screen.width / 35 is integer division before conversion to float; a width of 1920 gives
        // 54. Physic numbers move that far right and energy numbers that far left, so both kinds
        // of hit on one character stay apart.
        float multBetweenNum = Screen.width / 35;

        switch (damageType)
        {
            case CharacterStats.DamageType.Physic:
                position += Vector3.right * multBetweenNum;
                break;
            case CharacterStats.DamageType.Energy:
                position += Vector3.left * multBetweenNum;
                break;
        }

        // When the pool has no inactive object the number is skipped, but the position is still
        // worked out.
        if(battleNum != null)
        {
            battleNum.GetComponent<RectTransform>().position = position;
            battleNum.GetComponent<BattleNum>().InitializeDamageNum(amount, damageType, isCritic); 
        }
    }

    public void CreateHealingBattleNum(int amount, GameObject launcher)
    {
        GameObject battleNum = GetFreeBattleNum();
        Vector3 position = Camera.main.WorldToScreenPoint(launcher.transform.TransformPoint(Vector3.zero));

        if (battleNum != null)
        {
            battleNum.GetComponent<RectTransform>().position = position;
            battleNum.GetComponent<BattleNum>().InitializeHealingNum(amount);
        }
    }

    public void CreateMissBattleNum(CharacterStats.DamageType damageType, GameObject launcher)
    {
        GameObject battleNum = GetFreeBattleNum();
        Vector3 position = Camera.main.WorldToScreenPoint(launcher.transform.TransformPoint(Vector3.zero));

        if (battleNum != null)
        {
            battleNum.GetComponent<RectTransform>().position = position;
            battleNum.GetComponent<BattleNum>().InitializeMissNum(damageType);
        }
    }


    private GameObject GetFreeBattleNum()
    {
        // A pooled number counts as free while it is inactive in the hierarchy.
        return batlleNumPool.FirstOrDefault(t => t.activeInHierarchy == false);
    }

    #endregion

    /// <summary>
    /// Serializable so that each panel's text and image references can be set in the Inspector as
    /// fields of the manager.
    /// </summary>
    [Serializable]
    public class CharacterInfoPanel
    {
        public Text characterNameText;
        public List<Text> characterStatsTexts;
        public Text characterHealthText;
        public Text characterDescriptionText;

        public List<Image> statsImprovedImages;
        public List<Image> statsDecreasedImages;

        public CharacterStats statsShown;

        public GameObject energyAttackImg;

        #region Info Panel

        public void ClearPanel()
        {
            characterNameText.text = string.Empty;
            characterDescriptionText.text = Managers.dataManager.textsData.GetBattleGUITexts().selectCharacter;

            foreach(Text t in characterStatsTexts)
            {
                t.text = string.Empty;
            }

            // The image lists may hold null entries, for example at attributes without arrows, so
            // each one is checked before it is disabled.
            foreach (Image i in statsImprovedImages)
            {
                if(i != null)
                {
                    i.enabled = false;
                }
            }

            foreach (Image i in statsDecreasedImages)
            {
                if (i != null)
                {
                    i.enabled = false;
                }
            }

            characterHealthText.text = string.Empty;

            // Clearing statsShown stops CheckInfoState from refreshing this panel until FillPanel
            // or UpdateCharacterStats sets it again.
            statsShown = null;
            energyAttackImg.SetActive(false);
        }

        public void FillPanel(GameObject characterObj)
        {
            characterNameText.text = Managers.dataManager.textsData.GetCharacterTexts(characterObj.GetComponent<Character>().characterId).characterName;

            UpdateCharacterStats(characterObj.GetComponent<CharacterStats>());

            //Description
            characterDescriptionText.text = ReplaceTexts(ReplaceColors( GetCharacterDescription(characterObj.GetComponent<Character>())));
        }

        private string GetCharacterDescription(Character character)
        {
            if(character.isFriend())
            {
                // Friends show the attack skill and then the support skill after a blank line;
                // enemies show only the attack skill.
                return Managers.dataManager.textsData.GetCharacterTexts(character.characterId).attackSkillShort + "\n\n"
                    + Managers.dataManager.textsData.GetCharacterTexts(character.characterId).supportSkillShort;
            }
            else
            {
                return Managers.dataManager.textsData.GetCharacterTexts(character.characterId).attackSkillShort;
            }
        }

        public void UpdateCharacterStats(CharacterStats stats)
        {
            // statsShown is set first, so later stat changes on this character reach the panel
            // through CheckInfoState.
            statsShown = stats;

            //Show for this character energy damage in attack if exists.
            energyAttackImg.SetActive(stats.damageType == CharacterStats.DamageType.Energy);

            // Attributes are looped by index 0 to 7; current values are clamped to 0 to 9999 for
            // display, and the originals serve as the baseline for the up and down arrows.
            for (int i = 0; i < CharacterStats.NumAttributes; i++)
            {
                float currentAttribute = Mathf.Clamp(stats.characterAttributes[i], 0, 9999);
                float basicAttribute = stats.originalAttributes[i];

                // Energy attack (index 1) is left blank, with no arrows, for characters that do
                // not deal energy damage.
                if (i == (int)CharacterStats.AttributesEnum.EnergyAttack && stats.damageType != CharacterStats.DamageType.Energy)
                {
                    characterStatsTexts[i].text = string.Empty;
                    statsImprovedImages[i].enabled = statsDecreasedImages[i].enabled = false;
                    continue;
                }

                if (i == (int)CharacterStats.AttributesEnum.AttackSpeed) //Action time
                {
                    // Action time is clamped to 2 to 999 and both values are rounded to two
                    // decimals before comparing, so 2.004 against 2.00 counts as unchanged and
                    // shows no arrow.
                    currentAttribute = Mathf.Clamp(currentAttribute, 2, 999);

                    //Round
                    currentAttribute = (float)Math.Round(currentAttribute, 2);
                    basicAttribute = (float)Math.Round(basicAttribute, 2);

                    characterStatsTexts[i].text = currentAttribute.ToString("0.00");
                }
                else
                {
                    currentAttribute = CharacterStats.Round(currentAttribute);
                    basicAttribute = CharacterStats.Round(basicAttribute);

                    // Health (index 4) is shown as "/max", for example "/120", and the current
                    // health goes into characterHealthText further down.
                    characterStatsTexts[i].text = (i == (int)CharacterStats.AttributesEnum.Vitality ? "/" : "") + currentAttribute.ToString();
                }
                              
                if(i == (int)CharacterStats.AttributesEnum.Vitality)  //HP CANT BE UPGRADED
                {
                    continue;
                }

                // For action time a lower value is better, so the arrows are swapped. Example:
                // original 3.00 and current 2.50 is less than the baseline and lights the improved
                // arrow, while any other attribute above its original lights the improved arrow.
                if (currentAttribute > basicAttribute)
                {
                    statsImprovedImages[i].enabled = i == (int)CharacterStats.AttributesEnum.AttackSpeed ? false : true;
                    statsDecreasedImages[i].enabled = i == (int)CharacterStats.AttributesEnum.AttackSpeed ? true : false;
                }
                else if (currentAttribute < basicAttribute)
                {
                    statsImprovedImages[i].enabled = i == (int)CharacterStats.AttributesEnum.AttackSpeed ? true : false;
                    statsDecreasedImages[i].enabled = i == (int)CharacterStats.AttributesEnum.AttackSpeed ? false : true;
                }
                else
                {
                    statsImprovedImages[i].enabled = false;
                    statsDecreasedImages[i].enabled = false;
                }
            }

            characterHealthText.GetComponentInChildren<Text>().text = stats.health.ToString();
        }

        private string ReplaceColors(string text)
        {
            // Unlike Replaces in the manager, this also turns c_green[ tags into color markup.
            text = text.Replace("c_red[", "<color=#" + ColorDatabase.RGBToHex(DataBases.colorDatabase.red) + ">");
            text = text.Replace("c_blue[", "<color=#" + ColorDatabase.RGBToHex(DataBases.colorDatabase.blue) + ">");
            text = text.Replace("c_green[", "<color=#" + ColorDatabase.RGBToHex(DataBases.colorDatabase.green) + ">");
            text = text.Replace("]c_end", "</color>");

            return text;
        }

        private string ReplaceTexts(string text)
        {
            text = text.Replace("#nl", "\n");
            return text;
        }
        #endregion
    }
}
