/*
 * Drives the between-battles inventory screen, where the player browses a shop, manages a general
 * inventory and equips items on the player or on one of the friends. Slot widgets show what the
 * inventory manager holds. Each slot keeps a slotIndex, its position in its widget list, and a
 * referenceIndex, its position in the underlying item list, so filtered views can map a packed row
 * of slots back to the right model entry. A selected option decides the view: option 0 shows
 * everything, option 1 shows consumables with the player equipment, and option 2 and above show
 * one friend's items, equipment and stats. Selection, drag-and-drop, buying, selling, equipping
 * and the save/continue flow each update the model through Managers.inventoryManager first, then
 * refresh the slots and the buttons that depend on coins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InventoryGUIManager : MonoBehaviour
{
    public GameObject equipmentPhaseGUI;

    [Header("Shop Panel")]
    public Text shopTitle;
    public GameObject shopSlotsPanel;
    public GameObject shopSlotPrefab;
    /// <summary>
    /// Shop slot widgets created in Start, one per shop position; a widget's index in this list is
    /// its slotIndex.
    /// </summary>
    public List<GameObject> shopSlots;
    /// <summary>
    /// Legend labels for the attributes, filled in a fixed order by UpdateTexts, so the list needs
    /// at least eight entries.
    /// </summary>
    public List<Text> leyendAttributesTexts;
    public ItemDescriptionPanel shopDescriptionPanel;
    public Button buyButton;
    /// <summary>
    /// Shop slot currently highlighted; null when nothing in the shop is selected, which keeps the
    /// buy button disabled.
    /// </summary>
    private Slot _shopSlotSelected;

    [Header("Middle Panel")]
    public Text coinsText;
    /// <summary>
    /// Option widgets in the middle panel: index 0 is the general inventory, index 1 the
    /// consumables, and indexes 2 to 5 the friends whose portraits UpdateCharacterImgOptions sets.
    /// </summary>
    public List<GameObject> optionImages;
    /// <summary>
    /// Current view option; its index drives which filter UpdateShopView and UpdateInventoryView
    /// apply and how CheckEquipButton decides.
    /// </summary>
    private InventoryOption _optionSelected;

    [Header("Inventory Panel")]
    public Text inventoryTitle;
    public GameObject inventorySlotsPanel;
    public GameObject inventorySlotPrefab;
    public List<GameObject> inventorySlots;
    public GameObject characterEquipmentSlotsPanel;
    public List<GameObject> characterEquipmentSlots;
    public GameObject playerEquipmentSlotsPanel;
    public List<GameObject> playerEquipmentSlots;
    public ItemDescriptionPanel inventoryDescriptionPanel;
    public Button sellButton;
    public Button equipButton;
    /// <summary>
    /// Highlighted slot on the inventory side, which can be a general inventory slot or an
    /// equipment slot; it is cleared by UnselectInInventory.
    /// </summary>
    public Slot _inventorySlotSelected;

    [Header("Stats and capacity")]
    public GameObject characterStatsPanel;
    public GameObject physicAttackPanel;
    public GameObject energyAttackPanel;
    public List<Text> attributesTexts;
    public GameObject capacityPanel;
    public Text capacityText;

    [Header("Others")]
    public Image draggedItemImg;
    /// <summary>
    /// Added to the mouse position so the dragged icon sits at a fixed distance from the pointer.
    /// </summary>
    public Vector3 draggingOffset;
    public Button rerollButton;
    public Button saveGameButton;
    public Button continueButton;

    [Header("Text buttons")]
    public Text buyText;
    public Text sellText;
    public Text rerollText;
    public Text equipText;
    public Text saveText;
    public Text continueText;

    [Header("Question Panel")]
    public GameObject questionPanel;
    public Text questionText;
    public Text questionYesText;
    public Text questionNoText;

    /// <summary>
    /// Slot an item was lifted from, kept so the item can be put back or receive the target's item
    /// in a swap.
    /// </summary>
    private Slot _draggedSlot;
    /// <summary>
    /// Slot the pointer is over during a drag, set by EnterOnSlot and cleared by ExitFromSlot; null
    /// means a drop goes nowhere and the item returns.
    /// </summary>
    private Slot _slotOn;

    void Start()
    {
		// Slot counts come from the current shop and inventory sizes, so the fill methods can
		// index these lists up to the item list lengths.
		AddShopSlots(Managers.inventoryManager.currentShop.shopSize);
        // The first option is taken as selected before any view refresh, because the update
        // methods read _optionSelected.index.
        _optionSelected = optionImages[0].GetComponent<InventoryOption>();
        AddInventorySlots(Managers.inventoryManager.currentInventory.size);
        UpdateTexts();
    }

    void Update()
    {
        // Runs every frame, even when no drag is active, so the hidden icon is already in place
        // when a drag starts.
        draggedItemImg.GetComponent<RectTransform>().position = Input.mousePosition + draggingOffset;
    }

    public void ShowEquipmentPhaseGUI(bool show)
    {
        equipmentPhaseGUI.SetActive(show);
        // Refreshes the slots on every show or hide so the view matches the model when it becomes
        // visible.
        UpdateInventoryView();
    }

    public void ShowQuestionPanel(bool show)
    {
        questionPanel.SetActive(show);
    }

    /// <summary>
    /// Prepara el inventario para ser usado
    /// </summary>
    public void PrepareInventoryInterface()
    {
        // Resets both sides and re-selects option 0. ClickOnOption plays the click sound and
        // rebuilds both views through ChangeOption, and the coin checks run last so the buttons
        // reflect the current coin count.
        UnselectInShop();
        FillShopSlots();
        UpdateCoinsUI();
        ClickOnOption(optionImages[0]);
        UnselectInInventory();
        inventoryDescriptionPanel.ClearPanel();
        CheckCoinsButtons();
        if (Managers.tutorialManager.activated)
        {
            // While the tutorial is active, the continue and save buttons start disabled.
            enableContinueButtons(false);
        }
    }

    /// <summary>
    /// Habilita o deshabilita los botones de arriba y guardar
    /// </summary>
    /// <param name="enabled"></param>
    public void enableContinueButtons(bool enabled)
    {
        // When enabling, the save button is not switched on directly: CheckCoinsButtons enables it
        // only if coins cover the price and the tutorial is off.
        continueButton.interactable = enabled;

        if (enabled)
        {
            CheckCoinsButtons();
        }
        else
        {
            saveGameButton.interactable = false;
        }
    }

    /// <summary>
    /// Actualiza los textos del inventario
    /// </summary>
    private void UpdateTexts()
    {
        // Reads every label from the text data once, at Start; later title changes happen in
        // ChangeOption.
        shopTitle.text = Managers.dataManager.textsData.GetInventoryGUITexts().shop;
        inventoryTitle.text = Managers.dataManager.textsData.GetInventoryGUITexts().inventory;
        ButtonTexts buttonTexts = Managers.dataManager.textsData.GetMenuButtonTexts();
        buyText.text = buttonTexts.buy;
        rerollText.text = buttonTexts.reroll;
        sellText.text = buttonTexts.sell;
        equipText.text = buttonTexts.equip;
        saveText.text = buttonTexts.save;
        continueText.text = buttonTexts.continueBtn;

        AttributesTexts attributesTexts = Managers.dataManager.textsData.GetAttributesTexts();
        leyendAttributesTexts[0].text = attributesTexts.physicAttack;
        leyendAttributesTexts[1].text = attributesTexts.energyAttack;
        leyendAttributesTexts[2].text = attributesTexts.physicDefence;
        leyendAttributesTexts[3].text = attributesTexts.energyDefence;
        leyendAttributesTexts[4].text = attributesTexts.health;
        leyendAttributesTexts[5].text = attributesTexts.actionTime;
        leyendAttributesTexts[6].text = attributesTexts.critic;
        leyendAttributesTexts[7].text = attributesTexts.dodge;

        // The stored text marks line breaks with "#nl", which become real newlines here.
        questionText.text = Managers.dataManager.textsData.GetOtherTexts().askInventoryText.Replace("#nl", "\n");
        questionYesText.text = buttonTexts.yes;
        questionNoText.text = buttonTexts.no;
    }

    /*----------------------Acciones de los slots-------------------------*/

    /// <summary>
    /// Ańade un objeto al slot indicado
    /// </summary>
    /// <param name="slotIndex"></param>
    /// <param name="item"></param>
    public void AddItemToSlot(int slotIndex, Slot.SlotType type, Item item)
    {
        // Routes to the widget list for the slot kind and fills the widget at that position; the
        // index is a slot position, not a model index.
        switch (type) 
        {
            case (Slot.SlotType.Inventory):
                inventorySlots[slotIndex].GetComponent<Slot>().FillSlot(item);
                break;
            case (Slot.SlotType.Equipment):
                characterEquipmentSlots[slotIndex].GetComponent<Slot>().FillSlot(item);
                break;
            case (Slot.SlotType.PlayerEquipment):
                playerEquipmentSlots[slotIndex].GetComponent<Slot>().FillSlot(item);
                break;
            case (Slot.SlotType.Shop):
                shopSlots[slotIndex].GetComponent<Slot>().FillSlot(item);
                break;
        }      
    }

    /// <summary>
    /// Ańade un objeto al slot indicado
    /// </summary>
    /// <param name="itemId"></param>
    public void AddItemToSlot(Slot slot, Item item)
    {
        // Uses the slot's own position and kind, so the model is not touched; callers update the
        // inventory manager separately.
        AddItemToSlot(slot.slotIndex, slot.type, item);
    }

    /// <summary>
    /// Elimina el objeto del slot indicado
    /// </summary>
    /// <param name="slotIndex"></param>
    /// <param name="type"></param>
    public void RemoveItemFromSlot(int slotIndex, Slot.SlotType type)
    {
        // Clears only the widget; the model entry is left to the caller.
        switch (type)
        {
            case (Slot.SlotType.Inventory):
                inventorySlots[slotIndex].GetComponent<Slot>().ClearSlot();
                break;
            case (Slot.SlotType.Equipment):
                characterEquipmentSlots[slotIndex].GetComponent<Slot>().ClearSlot();
                break;
            case (Slot.SlotType.PlayerEquipment):
                playerEquipmentSlots[slotIndex].GetComponent<Slot>().ClearSlot();
                break;
            case (Slot.SlotType.Shop):
                shopSlots[slotIndex].GetComponent<Slot>().ClearSlot();
                break;
        }
    }

    /// <summary>
    /// Elimina el objeto del slot indicado
    /// </summary>
    /// <param name="itemId"></param>
    public void RemoveItemFromSlot(Slot slot)
    {
        RemoveItemFromSlot(slot.slotIndex, slot.type);
    }

    /// <summary>
    /// Guarda un slot cuando se entra de un item al objeto
    /// </summary>
    /// <param name="slotObj"></param>
    public void EnterOnSlot(GameObject slotObj)
    {
        // Called when the pointer enters a slot, so EndDragSlot knows the drop target.
        _slotOn = slotObj.GetComponent<Slot>();
    }

    /// <summary>
    /// Elimina un slot cuando se entra de un item al objeto
    /// </summary>
    public void ExitFromSlot()
    {
        _slotOn = null;
    }

    /// <summary>
    /// Acción al hacer click en un slot
    /// </summary>
    /// <param name="itemObj"></param>
    public void ClickOnSlot(GameObject slotObj)
    {
        Slot workingSlot = slotObj.GetComponent<Slot>();

        // Shop and inventory keep separate selections, so selecting on one side leaves the
        // highlight on the other.
        if (workingSlot.type == Slot.SlotType.Shop)
        {
            if (_shopSlotSelected != null)
            {
                _shopSlotSelected.ShowSelectedImg(false);
            }
            _shopSlotSelected = workingSlot;
            _shopSlotSelected.ShowSelectedImg(true);

            if (workingSlot.hasItem)
            {
                shopDescriptionPanel.FillPanel(workingSlot.item);
                // Notifies the tutorial manager with a fixed action code when a filled shop slot
                // is picked.
                Managers.tutorialManager.TutorialAction(32);
            }
            else
            {
                shopDescriptionPanel.ClearPanel();
            }

            // Buying needs an item, enough coins and room in the inventory; for example, an item
            // valued 50 with 40 coins leaves the button disabled.
            buyButton.interactable = workingSlot.hasItem && workingSlot.item.stats.value <= Managers.inventoryManager.coins && !Managers.inventoryManager.currentInventory.IsFull();
        }
        else
        {
            if (_inventorySlotSelected != null)
            {
                _inventorySlotSelected.ShowSelectedImg(false);
            }
            _inventorySlotSelected = workingSlot;
            _inventorySlotSelected.ShowSelectedImg(true);

            if (workingSlot.hasItem)
            {
                inventoryDescriptionPanel.FillPanel(workingSlot.item);
                Managers.tutorialManager.TutorialAction(35);
            }
            else
            {
                inventoryDescriptionPanel.ClearPanel();
            }

            // Any filled slot on the inventory side can be sold, including equipment slots.
            sellButton.interactable = workingSlot.hasItem;
            // Equip availability depends on the slot kind and the current option, so it is worked
            // out separately.
            CheckEquipButton();
        }
    }

    /// <summary>
    /// Arrastra el item del slot seleccionado
    /// </summary>
    /// <param name="slotObj"></param>
    public void DragSlot(GameObject slotObj)
    {
        Slot draggingSlot = slotObj.GetComponent<Slot>();

        // Only one drag at a time, and empty slots can't be dragged.
        if (!Managers.inventoryManager.draggingItem && draggingSlot.hasItem)
        {
            // The inventory manager is given the model index and slot kind so it can hold the item
            // while it is off its slot.
            Managers.inventoryManager.DragItem(draggingSlot.referenceIndex, draggingSlot.type);
            draggedItemImg.GetComponent<RectTransform>().position = Input.mousePosition + draggingOffset;
            draggedItemImg.sprite = draggingSlot.item.icon;
            draggedItemImg.enabled = true;

            _draggedSlot = draggingSlot;

            //Eliminamos el item del slot
            RemoveItemFromSlot(draggingSlot);
        }
    }

    /// <summary>
    /// Finaliza eldrag de un item
    /// </summary>
    /// <param name="slotObj"></param>
    public void EndDragSlot(GameObject slotObj)
    {
        if (Managers.inventoryManager.draggingItem)
        {
            if (_slotOn != null)
            {
                // Drops on shop slots, disabled slots or slots that fail the permission checks
                // send the item back to where it came from.
                if (_slotOn.type != Slot.SlotType.Shop && CanExchangeWithDraggedItem(_slotOn) && _slotOn.isEnabled)
                {
                    // The equip sound plays when either end of the move is an equipment slot.
                    if (_slotOn.type == Slot.SlotType.Equipment || _slotOn.type == Slot.SlotType.PlayerEquipment ||
                        _draggedSlot.type == Slot.SlotType.Equipment || _draggedSlot.type == Slot.SlotType.PlayerEquipment)
                    {
                        Managers.soundManager.PlayClip(SoundManager.SoundEnum.Equip);
                    }
                    ExchangeWithDraggedSlot(_slotOn);
                    // Selection and the sell and equip buttons are reset, because the selected
                    // slot may no longer hold what it held before the swap.
                    UnselectInInventory();
                    equipButton.interactable = false;
                    sellButton.interactable = false;
                    UpdateInventoryView();
                }
                else
                {
                    ReturnDraggedItem();
                }
            }
            else
            {
                ReturnDraggedItem();
            }
        }
    }

    /// <summary>
    /// Finaliza el drag
    /// </summary>
    public void StopDragItem()
    {
        // Hides the icon and forgets the source slot; the model side of the drag is left to the
        // inventory manager.
        draggedItemImg.enabled = false;
        draggedItemImg.sprite = null;
        _draggedSlot = null;
    }

    /// <summary>
    /// Devuelve el objeto arrastrado a su posición original
    /// </summary>
    public void ReturnDraggedItem()
    {
        // The widget is refilled from the manager's held item before the manager puts it back in
        // the model and the drag state is cleared.
        AddItemToSlot(_draggedSlot, Managers.inventoryManager.draggedItem);
        Managers.inventoryManager.ReturnDraggedItem();
        StopDragItem();
    }

    /// <summary>
    /// Cambia dos items de posición
    /// </summary>
    /// <param name="slot1"></param>
    /// <param name="slot2"></param>
    private void ExchangeItems(Slot slot1, Slot slot2)
    {
        // Slot1's item is kept first because slot1 may be overwritten with slot2's item below.
        Item itemAux = slot1.item;
        // With both filled, the items swap places in widgets and model; with slot2 empty, slot1 is
        // emptied and its item moves over. For example, a sword in inventory slot 3 and a spear in
        // the weapon slot leave the spear in slot 3 and the sword equipped.
        if (slot2.hasItem)
        {
            AddItemToSlot(slot1, slot2.item);
            Managers.inventoryManager.AddItemToIndex(slot2.item, slot1.referenceIndex, slot1.type);
            RemoveItemFromSlot(slot2);
            Managers.inventoryManager.RemoveItemFromIndex(slot2.referenceIndex, slot2.type);
        }
        else
        {
            RemoveItemFromSlot(slot1);
            Managers.inventoryManager.RemoveItemFromIndex(slot1.referenceIndex, slot1.type);
        }
        AddItemToSlot(slot2, itemAux);
        Managers.inventoryManager.AddItemToIndex(itemAux, slot2.referenceIndex, slot2.type);
    }

    /// <summary>
    /// A swap must be valid in both directions: the dragged item must fit the target, and any item
    /// already in the target must fit the source slot. Both the item type and, for character
    /// equipment slots, the selected character are checked.
    /// </summary>
    private bool CanExchangeWithDraggedItem(Slot slotTarget)
    {
        return (!slotTarget.hasItem || CheckSlotPermission(_draggedSlot, slotTarget.item)) && CheckSlotPermission(slotTarget, Managers.inventoryManager.draggedItem)
            && (!slotTarget.hasItem || CheckCharacterTypePermission(_draggedSlot, slotTarget.item)) && CheckCharacterTypePermission(slotTarget, Managers.inventoryManager.draggedItem);
    }

    /// <summary>
    /// Order matters: the target's current item goes to the source slot and model index before the
    /// target is cleared and receives the dragged item.
    /// </summary>
    private void ExchangeWithDraggedSlot(Slot slotTarget)
    {
        //Ponemos la referencia del item arrastrado al slot objetivo
        if (slotTarget.hasItem)
        {
            AddItemToSlot(_draggedSlot, slotTarget.item);
            Managers.inventoryManager.AddItemToDraggedIndex(slotTarget.item);
            RemoveItemFromSlot(slotTarget);
            Managers.inventoryManager.RemoveItemFromIndex(slotTarget.referenceIndex, slotTarget.type);
        }

        AddItemToSlot(slotTarget, Managers.inventoryManager.draggedItem);
        Managers.inventoryManager.AddDraggedItemToIndex(slotTarget.referenceIndex, slotTarget.type);

        StopDragItem();

        // Stats are redrawn only when a friend is selected, since their equipment may have
        // changed.
        if (Managers.friendsManager.friendSelected != null)
        {
            UpdateCharacterStatsUI();
        }
    }

    /// <summary>
    /// COmprueba si un slot puede aceptar un tipo de item
    /// </summary>
    /// <param name="slot"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool CheckSlotPermission(Slot slot, Item item)
    {
        // Slots marked Whatever accept any item type; other slots accept only their own type.
        return (slot.allowedItemType == Item.ItemType.Whatever) || (item.itemType == slot.allowedItemType);
    }

    private bool CheckCharacterTypePermission(Slot slot, Item item)
    {
        // Only character equipment slots check the item against the selected character; inventory
        // and player equipment slots skip this.
        return slot.type != Slot.SlotType.Equipment || (Managers.inventoryManager.ChekItemForSelectedCharacter(item));
    }

    /// <summary>
    /// Finds where an item should be equipped and returns null when no character equipment slot
    /// takes its type, in which case ClickOnEquip equips nothing.
    /// </summary>
    private Slot GetEquipmentSlotByType(Item.ItemType itemType)
    {
        // Extra items go to the first empty Extra slot; if none is empty, one of character
        // equipment slots 2 to 4 is chosen at random, since Random.Range with ints excludes the
        // upper bound.
        if(itemType == Item.ItemType.Extra)
        {
            foreach (GameObject slot in characterEquipmentSlots)
            {
                Slot specSlot = slot.GetComponent<Slot>();
                if(specSlot.allowedItemType == Item.ItemType.Extra && !specSlot.hasItem)
                {
                    return specSlot;
                }
            }
            return characterEquipmentSlots[Random.Range(2, 5)].GetComponent<Slot>();
        }
        // Consumables go to the first empty player equipment slot, otherwise to a random one of
        // slots 0 to 4, replacing what is there.
        if(itemType == Item.ItemType.Consumable)
        {
            foreach (GameObject slot in playerEquipmentSlots)
            {
                Slot specSlot = slot.GetComponent<Slot>();
                if ( !specSlot.hasItem)
                {
                    return specSlot;
                }
            }
            return playerEquipmentSlots[Random.Range(0, 5)].GetComponent<Slot>();
        }
        // Other types take the first character equipment slot whose allowed type matches, whether
        // it is empty or not.
        foreach (GameObject slot in characterEquipmentSlots)
        {
            if(slot.GetComponent<Slot>().allowedItemType == itemType)
            {
                return slot.GetComponent<Slot>();
            }
        }
        return null;
    }
    

    /*-------------------------------Tienda----------------------------*/

    /// <summary>
    /// Compra el objeto
    /// </summary>
    public void ClickOnBuy()
    {
        // The shop is addressed by referenceIndex, the position in the shop's item list, because
        // filtered views pack slots so slot positions don't match.
        bool success = Managers.inventoryManager.currentShop.BuyItem(_shopSlotSelected.referenceIndex);

        if (success)
        {
            // The item is read from the slot before RemoveItemFromSlot clears it.
            Managers.inventoryManager.AddItemToCurrentInventory(_shopSlotSelected.item);
            UpdateInventoryView();
            RemoveItemFromSlot(_shopSlotSelected);
            UnselectInShop();
            buyButton.interactable = false;
            CheckCoinsButtons();
            Managers.soundManager.PlayClip(SoundManager.SoundEnum.BuySound);
            Managers.tutorialManager.TutorialAction(34);
        }
    }

    /// <summary>
    /// Vende el objeto
    /// </summary>
    public void ClickOnSell()
    {
        // The model is updated before the widget is cleared, while the selected slot still holds
        // the item and indexes.
        Managers.inventoryManager.currentShop.SellItem(_inventorySlotSelected.item);
        Managers.inventoryManager.RemoveItemFromIndex(_inventorySlotSelected.referenceIndex, _inventorySlotSelected.type);
        RemoveItemFromSlot(_inventorySlotSelected);
        // In filtered views the emptied inventory slot is deactivated; this has to happen before
        // UnselectInInventory sets the selection to null.
        if(_inventorySlotSelected.type == Slot.SlotType.Inventory && _optionSelected.index != 0)
        {
            _inventorySlotSelected.ActiveSlot(false);
        }
        UnselectInInventory();
        UpdateInventoryView();
        // The shop view is rebuilt too, since selling goes through the shop.
        UpdateShopView();
        CheckCoinsButtons();
        equipButton.interactable = false;
        sellButton.interactable = false;
        Managers.soundManager.PlayClip(SoundManager.SoundEnum.SellSound);

        if (Managers.friendsManager.friendSelected != null)
        {
            UpdateCharacterStatsUI();
        }
    }

    /// <summary>
    /// Comprueba si se puede equipar el objeto
    /// </summary>
    public void CheckEquipButton()
    {
        // For general inventory slots the button equips: never in option 0, only consumables in
        // option 1, and only items that pass ChekItemForSelectedCharacter for a friend.
        if (_inventorySlotSelected.type == Slot.SlotType.Inventory)
        {
            switch (_optionSelected.index)
            {
                case 0:
                    equipButton.interactable = false;
                    break;
                case 1:
                    equipButton.interactable = _inventorySlotSelected.hasItem && _inventorySlotSelected.item.itemType == Item.ItemType.Consumable;
                    break;
                default:
                    equipButton.interactable = _inventorySlotSelected.hasItem && Managers.inventoryManager.ChekItemForSelectedCharacter(_inventorySlotSelected.item);
                    break;
            }
            equipText.text = Managers.dataManager.textsData.GetMenuButtonTexts().equip;
        }
        else
        {
            // For equipment slots the button unequips, so inventory room is also required.
            switch (_optionSelected.index)
            {
                case 0:
                    equipButton.interactable = false;
                    break;
                case 1:
                    equipButton.interactable = _inventorySlotSelected.hasItem && _inventorySlotSelected.item.itemType == Item.ItemType.Consumable && !Managers.inventoryManager.currentInventory.IsFull();
                    break;
                default:
                    equipButton.interactable = _inventorySlotSelected.hasItem && Managers.inventoryManager.ChekItemForSelectedCharacter(_inventorySlotSelected.item) && !Managers.inventoryManager.currentInventory.IsFull();
                    break;
            }
            equipText.text = Managers.dataManager.textsData.GetMenuButtonTexts().unequip;
        }
    }

    /// <summary>
    /// Equipa o desequipa el objeto
    /// </summary>
    public void ClickOnEquip()
    {
        if (_inventorySlotSelected.type == Slot.SlotType.Inventory)
        {
            // The item type decides the target equipment slot; see GetEquipmentSlotByType for the
            // fallbacks when slots are full.
            Slot equipmentSlotTarget = GetEquipmentSlotByType(_inventorySlotSelected.item.itemType);
            if (equipmentSlotTarget != null)
            {
                if (Managers.inventoryManager.ChekItemForSelectedCharacter(_inventorySlotSelected.item))
                {
                    // ExchangeItems moves any previously equipped item back into the inventory
                    // slot.
                    ExchangeItems(_inventorySlotSelected, equipmentSlotTarget);
                    Managers.inventoryGUIManager.UpdateInventoryView();
                }
                Managers.soundManager.PlayClip(SoundManager.SoundEnum.Equip);
            }
            // Notifies the tutorial manager with a fixed action code even when nothing was
            // equipped.
            Managers.tutorialManager.TutorialAction(36);
        }
        else if (_inventorySlotSelected.type == Slot.SlotType.Equipment || _inventorySlotSelected.type == Slot.SlotType.PlayerEquipment)
        {
            // Unequipping moves the item into the inventory, so it needs a free place there.
            if (!Managers.inventoryManager.currentInventory.IsFull())
            {
                Managers.inventoryManager.AddItemToCurrentInventory(_inventorySlotSelected.item);
                // The equipment entry is removed by the slot's own position.
                Managers.inventoryManager.RemoveItemFromIndex(_inventorySlotSelected.slotIndex, _inventorySlotSelected.type);
                RemoveItemFromSlot(_inventorySlotSelected);
                Managers.inventoryGUIManager.UpdateInventoryView();
                UnselectInInventory();
                Managers.soundManager.PlayClip(SoundManager.SoundEnum.Equip);
            }
            else
            {
                Debug.Log("Inventario lleno para desequipar objeto");
            }
        }

        if (Managers.friendsManager.friendSelected != null)
        {
            UpdateCharacterStatsUI();
        }
    }

    /// <summary>
    /// Acci¾n del botón reroll
    /// </summary>
    public void ClickOnReroll()
    {
        // The shop is refilled before coins are taken, and the view goes back to option 0 without
        // the click sound that ClickOnOption would play.
        Managers.inventoryManager.currentShop.FillShop();
        FillShopSlots();
        Managers.inventoryManager.UpdateCoins(-Managers.inventoryManager.rerollPrice);
        UpdateCoinsUI();
        CheckCoinsButtons();
        ChangeOption(optionImages[0]);
        UnselectInShop();
        buyButton.interactable = false;
        Managers.soundManager.PlayClip(SoundManager.SoundEnum.RerollSound);
        Managers.tutorialManager.TutorialAction(28);
    }

    /*--------------Acciones de los botones de guardar y continuar--------*/
    public void ClickOnSaveGame()
    {
        // The stored value 1 marks the save path, so ClickOnQuestionYes can tell which action the
        // question panel interrupted.
        PlayerPrefs.SetInt("Continue",1);
        Managers.soundManager.PlayButtonSound();

        // If the player holds consumables while consumable slots are empty, the question panel is
        // shown instead of going on; the answer handlers complete or cancel.
        if (Managers.inventoryManager.HasItemType(Item.ItemType.Consumable) && Managers.inventoryManager.HasEmptyConsumableSlots())
        {
            ShowQuestionPanel(true);
        }
        else
        {
            // Saving costs saveGamePrice and writes "GameData"; then the level is increased and
            // the current scene reloaded.
            Managers.inventoryManager.UpdateCoins(-Managers.inventoryManager.saveGamePrice);
            UpdateCoinsUI();
            CheckCoinsButtons();
            Managers.tutorialManager.TutorialEnd();
            Managers.gameManager.IncreaseLevel();
            Managers.dataManager.SaveGame("GameData");
            Application.LoadLevel(Application.loadedLevelName);
        }
    }

    public void ClickOnContinue()
    {
        // The stored value 2 marks the continue path for ClickOnQuestionYes.
        PlayerPrefs.SetInt("Continue",2);
        Managers.soundManager.PlayButtonSound();

        if (Managers.inventoryManager.HasItemType(Item.ItemType.Consumable) && Managers.inventoryManager.HasEmptyConsumableSlots())
        {
            ShowQuestionPanel(true);
        }
        else
        {
            Managers.tutorialManager.TutorialEnd();
            Managers.gameManager.IncreaseLevel();
            // Continuing also sets SkipTutorial and writes to "GameDataAux" instead of "GameData",
            // and charges nothing.
            PlayerPrefs.SetInt("SkipTutorial", 1);
            Managers.dataManager.SaveGame("GameDataAux");
            Application.LoadLevel(Application.loadedLevelName);
        }
    }

    public void ClickOnQuestionYes()
    {
        // Repeats the save or continue steps chosen by the earlier button press, then reloads the
        // scene in both cases.
        if (PlayerPrefs.GetInt("Continue") == 1)
        {
            Managers.inventoryManager.UpdateCoins(-Managers.inventoryManager.saveGamePrice);
            UpdateCoinsUI();
            CheckCoinsButtons();
            Managers.tutorialManager.TutorialEnd();
            Managers.gameManager.IncreaseLevel();
            Managers.dataManager.SaveGame("GameData");
        }
        else
        {
            Managers.tutorialManager.TutorialEnd();
            Managers.gameManager.IncreaseLevel();
            PlayerPrefs.SetInt("SkipTutorial", 1);
            Managers.dataManager.SaveGame("GameDataAux");
        }

        Managers.soundManager.PlayButtonSound();
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void ClickOnQuestionNo()
    {
        // Only hides the panel, leaving the player on the inventory screen with nothing saved.
        ShowQuestionPanel(false);
        Managers.soundManager.PlayButtonSound();
    }

    /*--------Coins----------------*/
    /// <summary>
    /// Chequea los botones que depend de los coins
    /// </summary>
    public void CheckCoinsButtons()
    {
        CheckRerollButton();

        // While the tutorial is active, the save button is left as enableContinueButtons set it.
        if (!Managers.tutorialManager.activated)
            CheckSaveGameButton();
    }

    public void CheckRerollButton()
    {
        // Reroll is allowed when coins equal or exceed the price; for example, 20 coins with a
        // price of 20 enables it.
        rerollButton.interactable = Managers.inventoryManager.coins >= Managers.inventoryManager.rerollPrice;
    }

    public void CheckSaveGameButton()
    {
        saveGameButton.interactable = Managers.inventoryManager.coins >= Managers.inventoryManager.saveGamePrice;
    }

    public void UpdateRerollPrice(int amount)
    {
        // The price label is assumed to be the button's second child holding a Text.
        rerollButton.transform.GetChild(1).GetComponent<Text>().text = amount.ToString();
    }

    public void UpdateSaveGamePrice(int amount)
    {
        saveGameButton.transform.GetChild(1).GetComponent<Text>().text = amount.ToString();
    }

    /*------------------------Shop--------------------------*/
    /// <summary>
    /// Añade el número de slots de la tienda indicados
    /// </summary>
    /// <param name="amount"></param>
    public void AddShopSlots(int amount)
    {
        // Creates amount shop widgets numbered from 0, appended after any already in the list.
        for (int i = 0; i < amount; i++)
        {
            GameObject slotObj = GameObject.Instantiate(shopSlotPrefab);
            slotObj.GetComponent<Slot>().slotIndex = i;
            slotObj.transform.SetParent(shopSlotsPanel.transform);
            shopSlots.Add(slotObj);
			// Reset after reparenting, because SetParent keeps world scale by default and would
			// leave a canvas-dependent local scale.
			slotObj.transform.localScale = new Vector3(1,1,1);
        }
    }

    public void ClearShopSlots()
    {
        foreach (GameObject slot in shopSlots)
        {
            // -1 marks a slot that maps to no shop item until a fill method sets it.
            slot.GetComponent<Slot>().referenceIndex = -1;
            RemoveItemFromSlot(slot.GetComponent<Slot>());
        }
    }

    /// <summary>
    /// Rellena los slots de la tienda
    /// </summary>
    public void FillShopSlots()
    {
        Inventory shopInventory = Managers.inventoryManager.currentShop.shopInventory;

        ClearShopSlots();
        // Each shop item keeps its own position, so slot i maps to item i even when that entry is
        // empty (itemId -1); this needs at least as many slots as items.
        for (int i = 0; i < shopInventory.itemList.Count; i++)
        {
            if (shopInventory.GetItemByIndex(i).itemId != -1)
            {
                AddItemToSlot(i, Slot.SlotType.Shop, shopInventory.GetItemByIndex(i));
            }
            shopSlots[i].GetComponent<Slot>().referenceIndex = i;
        }
    }

    /// <summary>
    /// Rellena los slots de la tienda por tipo de item
    /// </summary>
    public void FillShopSlotsWithTypeCondition(Item.ItemType itemtype)
    {
        Inventory shopInventory = Managers.inventoryManager.currentShop.shopInventory;

        int index = 0;
        ClearShopSlots();
        // Matching items are packed into the first slots. For example, with shop types [weapon,
        // consumable, empty, consumable], slot 0 refers to item 1, slot 1 to item 3, and the rest
        // stay cleared with referenceIndex -1.
        for (int i = 0; i < shopInventory.itemList.Count; i++)
        {
            Item item = shopInventory.GetItemByIndex(i);
            if (item.itemId != -1 && item.itemType == itemtype)
            {
                AddItemToSlot(index, Slot.SlotType.Shop, item);
                shopSlots[index].GetComponent<Slot>().referenceIndex = i;
                index++;
            }
        }
    }

    /// <summary>
    /// Rellena los slots de la tienda por tipo de personaje
    /// </summary>
    public void FillShopSlotsWithCharacterCondition(Character.CharacterType charcaterType)
    {
        Inventory shopInventory = Managers.inventoryManager.currentShop.shopInventory;

        int index = 0;
        ClearShopSlots();
        for (int i = 0; i < shopInventory.itemList.Count; i++)
        {
            Item item = shopInventory.GetItemByIndex(i);
            if (item.itemId != -1)
            {
                // Extra items are shown for every character, along with the items aimed at this
                // character type.
                if(item.targetType == charcaterType || item.itemType == Item.ItemType.Extra)
                {
                    AddItemToSlot(index, Slot.SlotType.Shop, item);
                    shopSlots[index].GetComponent<Slot>().referenceIndex = i;
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Vuelve a rellenar la tienda en función del objeto seleccionado en el inventario
    /// </summary>
    public void UpdateShopView()
    {
        // Option 0 shows the whole shop, option 1 only consumables, and higher options the friend
        // at option index minus 2.
        int optionValue = _optionSelected.index;
        switch (optionValue)
        {
            case 0:
                FillShopSlots();
                break;
            case 1:
                FillShopSlotsWithTypeCondition(Item.ItemType.Consumable);
                break;
            default:
                FillShopSlotsWithCharacterCondition(Managers.friendsManager.GetFriendType(optionValue - 2));
                break;
        }
        // The selection is dropped because a rebuild can move items to other slot positions.
        UnselectInShop();
    }

    /// <summary>
    /// Deselecciona el objeto seleccionado en la tienda
    /// </summary>
    private void UnselectInShop()
    {
        if (_shopSlotSelected != null)
        {
            _shopSlotSelected.ShowSelectedImg(false);
            _shopSlotSelected = null;
        }
        buyButton.interactable = false;
        shopDescriptionPanel.ClearPanel();
    }

    /*----------------------Central View-------------------*/
    /// <summary>
    /// Actualiza el UI de los coins
    /// </summary>
    public void UpdateCoinsUI()
    {
        coinsText.text = Managers.inventoryManager.coins.ToString();
    }

    /// <summary>
    /// Actualiza las opciones en función de los persoanjes disponibles
    /// </summary>
    public void UpdateCharacterImgOptions()
    {
        // Option images 2 to 5 take portraits 0 to 3, so optionImages needs at least six entries.
        for (int i = 0; i < 4; i++)
        {
            optionImages[i+2].GetComponent<InventoryOption>().characterImg.sprite = Managers.friendsManager.GetPortraitImage(i);
        }
    }

    /// <summary>
    /// Acción del click del botón de cada opción
    /// </summary>
    /// <param name="optionValue"></param>
    public void ClickOnOption(GameObject optionObj)
    {
        ChangeOption(optionObj);
        Managers.soundManager.PlayClip(SoundManager.SoundEnum.ClickOnPortrait);
    }

    /// <summary>
    /// Cambio de opción de usuario
    /// </summary>
    /// <param name="optionValue"></param>
    public void ChangeOption(GameObject optionObj)
    {
        if (_optionSelected != null)
        {
            _optionSelected.ShowSelectedImg(false);
        }
        // The previous option's highlight is removed first, then the new option is stored, before
        // the views are rebuilt from its index.
        _optionSelected = optionObj.GetComponent<InventoryOption>();
        _optionSelected.ShowSelectedImg(true);

        UpdateShopView();
        UpdateInventoryView();
        int optionValue = _optionSelected.index;
        switch (optionValue)
        {
            case 0:
                // Options 0 and 1 clear the friend selection, so no stats are drawn for them.
                Managers.friendsManager.SetFriendSelected(null);
                inventoryTitle.text = Managers.dataManager.textsData.GetInventoryGUITexts().inventory;
                break;
            case 1:
                Managers.friendsManager.SetFriendSelected(null);
                Managers.inventoryManager.SetPlayerEquipment();
                inventoryTitle.text = Managers.dataManager.textsData.GetInventoryGUITexts().consumables;
                Managers.tutorialManager.TutorialAction(25);
                Managers.tutorialManager.TutorialAction(31);
                break;
            default:
                // The friend is picked by option index minus 2, and the title gets that
                // character's name appended.
                Managers.friendsManager.SetFriendSelectedbyIndex(_optionSelected.index-2);
                int charId = Managers.friendsManager.friendSelected.GetComponent<Character>().characterId;
                inventoryTitle.text = Managers.dataManager.textsData.GetInventoryGUITexts().inventory + " - " + 
                    Managers.dataManager.textsData.GetCharacterTexts(charId).characterName;
                Managers.tutorialManager.TutorialAction(26);
                Managers.tutorialManager.TutorialAction(38);
                break;
        }

        // Only friend options have a selected character whose stats can be shown.
        if(Managers.friendsManager.friendSelected != null)
        {
            UpdateCharacterStatsUI();
        }
    }
    /*---------------------Inventory----------------*/

    /// <summary>
    /// Añade el número d eslots indicado
    /// </summary>
    /// <param name="amount"></param>
    public void AddInventorySlots(int amount)
    {
        // Same as AddShopSlots, but for inventory widgets.
        for (int i = 0; i < amount; i++)
        {
            GameObject slotObj = GameObject.Instantiate(inventorySlotPrefab);
            slotObj.GetComponent<Slot>().slotIndex = i;
            slotObj.transform.SetParent(inventorySlotsPanel.transform);
            inventorySlots.Add(slotObj);
			slotObj.transform.localScale = new Vector3(1,1,1);
        }
    }

    /// <summary>
    /// Actualiza el inventario
    /// </summary>
    public void UpdateInventoryView()
    {
        int optionValue = _optionSelected.index;
        // Buttons and selection reset on every rebuild, since slots are refilled and their
        // contents may shift.
        equipButton.interactable = false;
        sellButton.interactable = false;
        UnselectInInventory();

        switch (_optionSelected.index)
        {
            case 0:
                FillInventorySlots();
                // The capacity label reads as the capacity text followed by occupied/size, for
                // example "<label> 3/10".
                capacityText.text = Managers.dataManager.textsData.GetInventoryGUITexts().capacity + " " + Managers.inventoryManager.currentInventoryOccupiedSlots()+ "/" + Managers.inventoryManager.currentInventorySize();
                capacityPanel.SetActive(true);
                characterStatsPanel.SetActive(false);
                characterEquipmentSlotsPanel.SetActive(false);
                playerEquipmentSlotsPanel.SetActive(false);
                break;
            case 1:
                FillInventorySlotsWithTypeCondition(Item.ItemType.Consumable);
                capacityPanel.SetActive(false);
                characterStatsPanel.SetActive(false);
                characterEquipmentSlotsPanel.SetActive(false);
                // Option 1 pairs the consumable list with the player equipment slots; friend
                // options show character equipment and stats instead.
                playerEquipmentSlotsPanel.SetActive(true);
                break;
            default:
                FillInventorySlotsWithCharacterCondition(Managers.friendsManager.GetFriendType(optionValue - 2));
                capacityPanel.SetActive(false);
                characterStatsPanel.SetActive(true);
                characterEquipmentSlotsPanel.SetActive(true);
                playerEquipmentSlotsPanel.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Actualiza los datos del personaje seleccionado
    /// </summary>
    public void UpdateCharacterStatsUI()
    {
        // Needs a selected friend; each caller checks friendSelected first.
        CharacterStats characterStats = Managers.friendsManager.friendSelected.GetComponent<CharacterStats>();
        // Only one attack panel is shown, chosen by whether the character uses energy attacks.
        physicAttackPanel.SetActive(!characterStats.HasEnergyAttack());
        energyAttackPanel.SetActive(characterStats.HasEnergyAttack());

        for (int i = 0; i < CharacterStats.NumAttributes; i++)
        {
            if (i == (int)CharacterStats.AttributesEnum.AttackSpeed)
            {
				// Action time is shown with two decimals and never below 2; for example, 1.5
				// displays as "2.00" and 3.456 as "3.46".
				float actionTime = characterStats.characterAttributes[i];
				actionTime = Mathf.Clamp(actionTime, 2, 999);
				attributesTexts[i].text = actionTime.ToString("0.00");
            }
            else
            {
                // Other attributes are shown as CharacterStats.Round returns them.
                attributesTexts[i].text = CharacterStats.Round(characterStats.characterAttributes[i]).ToString();
            }
        }
    }

    /// <summary>
    /// Rellena los slots del inventario
    /// </summary>
    public void FillInventorySlots()
    {
        Inventory inventory = Managers.inventoryManager.currentInventory;

        ClearInventorySlots();
        for (int i = 0; i < inventory.itemList.Count; i++)
        {
            // Like FillShopSlots, slot i maps to item i and every slot up to the list length is
            // turned on, which undoes any deactivation left by a filtered view.
            if (inventory.GetItemByIndex(i).itemId != -1)
            {
                AddItemToSlot(i, Slot.SlotType.Inventory, inventory.GetItemByIndex(i));
            }
            inventorySlots[i].GetComponent<Slot>().referenceIndex = i;
            inventorySlots[i].GetComponent<Slot>().ActiveSlot(true);
        }
    }

    /// <summary>
    /// Rellena los slots del inventario por tipo de item
    /// </summary>
    public void FillInventorySlotsWithTypeCondition(Item.ItemType itemtype)
    {
        Inventory inventory = Managers.inventoryManager.currentInventory;

        int index = 0;
        ClearInventorySlots();
        for (int i = 0; i < inventory.itemList.Count; i++)
        {
            Item item = inventory.GetItemByIndex(i);
            // Matching items are packed into the first slots and turned on, each pointing back to
            // its model index.
            if (item.itemId != -1 && item.itemType == itemtype)
            {
                AddItemToSlot(index, Slot.SlotType.Inventory, item);
                inventorySlots[index].GetComponent<Slot>().referenceIndex = i;
                inventorySlots[index].GetComponent<Slot>().ActiveSlot(true);
                index++;
            }
        }

        // Slots after the matches, up to the item list length, are turned off so empty filtered
        // positions can't take drops; with 2 matches in a 10-item list, slots 2 to 9 are turned
        // off.
        for (int i = index; i < inventory.itemList.Count; i++)
        {
            inventorySlots[i].GetComponent<Slot>().ActiveSlot(false);
        }
    }

    /// <summary>
    /// Rellena los slots del inventario por personaje
    /// </summary>
    public void FillInventorySlotsWithCharacterCondition(Character.CharacterType charcaterType)
    {
        Inventory inventory = Managers.inventoryManager.currentInventory;

        int index = 0;
        ClearInventorySlots();
        for (int i = 0; i < inventory.itemList.Count; i++)
        {
            Item item = inventory.GetItemByIndex(i);
            if (item.itemId != -1)
            {
                // As in the shop filter, Extra items appear for every character.
                if (item.targetType == charcaterType || item.itemType == Item.ItemType.Extra)
                {
                    AddItemToSlot(index, Slot.SlotType.Inventory, item);
                    inventorySlots[index].GetComponent<Slot>().referenceIndex = i;
                    inventorySlots[index].GetComponent<Slot>().ActiveSlot(true);
                    index++;
                }
            }
        }

        for (int i = index; i < inventory.itemList.Count; i++)
        {
            inventorySlots[i].GetComponent<Slot>().ActiveSlot(false);
        }
    }

    /// <summary>
    /// Limpia los slots
    /// </summary>
    public void ClearInventorySlots()
    {
        foreach (GameObject slot in inventorySlots)
        {
            // -1 marks the slot as pointing to no inventory entry until a fill method maps it.
            slot.GetComponent<Slot>().referenceIndex = -1;
            RemoveItemFromSlot(slot.GetComponent<Slot>());
        }
    }

    /// <summary>
    /// Actualiza los equipos
    /// </summary>
    public void UpdateEquipmentSlots(Equipment equipment)
    {
        // Option 1 writes into the player equipment slots; any other option writes into the
        // character equipment slots.
        List < GameObject > workingSlots = (_optionSelected.index == 1) ? playerEquipmentSlots : characterEquipmentSlots;
        for (int i = 0; i < workingSlots.Count; i++)
        {
            Slot slot = workingSlots[i].GetComponent<Slot>();
            // Each equipment index either clears its widget or fills it, so the row mirrors the
            // given equipment in full.
            if (equipment.IsIndexEmpty(i))
            {
                RemoveItemFromSlot(slot);
            }
            else
            {
                AddItemToSlot(slot, equipment.GetItemByIndex(i));
            }
        }
    }

    /// <summary>
    /// Deselecciona el objeto seleccionado en el inventario
    /// </summary>
    private void UnselectInInventory()
    {
        if (_inventorySlotSelected != null)
        {
            _inventorySlotSelected.ShowSelectedImg(false);
            _inventorySlotSelected = null;
        }
        // The description panel is cleared even when nothing was selected.
        inventoryDescriptionPanel.ClearPanel();
    }

    /*----------------Subclases---------------------*/
    [System.Serializable]
    public class ItemDescriptionPanel
    {
        public Text itemNameText;
        public List<GameObject> itemStatsPanel;
        public Text itemDescriptionText;
        public Text itemValueText;

        /// <summary>
        /// Limpia el panel
        /// </summary>
        public void ClearPanel()
        {
            // An empty panel shows the "select an item" text instead of a blank name.
            itemNameText.text = Managers.dataManager.textsData.GetInventoryGUITexts().selectItem;
            itemDescriptionText.text = string.Empty;
            itemValueText.text = string.Empty;
            foreach (GameObject panel in itemStatsPanel)
            {
                panel.SetActive(false);
            }
        }

        /// <summary>
        /// Rellena el panel
        /// </summary>
        /// <param name="item"></param>
        public void FillPanel(Item item)
        {
            // The name comes from the text data by item id, with the item level added in brackets.
            itemNameText.text = Managers.dataManager.textsData.GetItemTexts(item.itemId).itemName + " (Lv. " + item.stats.level + ")";
            UpdateItemStats(item);
            string itemDescription = Managers.dataManager.textsData.GetItemTexts(item.itemId).itemDescription;
            itemDescription = Replaces(itemDescription);
            itemDescriptionText.text = itemDescription;
            itemValueText.text = item.stats.value.ToString();
        }

        /// <summary>
        /// Fills placeholders with current consumable values and turns color markers into rich-text
        /// color tags. For example, with consumablesfactor 0.25, "#percentage" becomes "25".
        /// </summary>
        private string Replaces(string text)
        {
            text = text.Replace("#defence", ((int)ConsumableEffect.calculateConsumableDefence()).ToString());
            text = text.Replace("#damage", ((int)ConsumableEffect.calculateConsumableDamage(false)).ToString());
            text = text.Replace("#mdamage", ((int)ConsumableEffect.calculateConsumableDamage(true)).ToString());
            text = text.Replace("#percentage", (ConsumableEffect.consumablesfactor * 100).ToString());
            // The color names are turned into hex codes so the Text component can render the open
            // tag; "]c_end" closes it.
            text = text.Replace("c_red[", "<color=#"+ ColorDatabase.RGBToHex(DataBases.colorDatabase.red)+">");
            text = text.Replace("c_blue[", "<color=#" + ColorDatabase.RGBToHex(DataBases.colorDatabase.blue) + ">");
            text = text.Replace("]c_end", "</color>");
            return text;
        }

        /// <summary>
        /// Actualiza las estadísticas del item
        /// </summary>
        /// <param name="item"></param> 
        private void UpdateItemStats(Item item)
        {
            // Every stat panel is hidden first so stats from the previous item don't remain.
            foreach (GameObject panel in itemStatsPanel)
            {
                panel.SetActive(false);
            }

            // Stat panel i matches attribute i, so itemStatsPanel needs at least NumAttributes
            // entries.
            for (int i = 0; i < CharacterStats.NumAttributes; i++)
            {
                float amount = item.stats.attributes[i].amount;
                if (amount != 0)
                {
                    itemStatsPanel[i].SetActive(true);
                    // Positive values get a plus sign, while negative ones keep their own minus
                    // and zeros stay hidden; for example 5 shows "+5" and -3 shows "-3".
                    string sign = (amount > 0)?"+" : string.Empty;
                    itemStatsPanel[i].GetComponentInChildren<Text>().text = sign + amount.ToString();
                    // Extra items show their amounts as percentages, so a 10 on an Extra item
                    // reads "+10%".
                    itemStatsPanel[i].GetComponentInChildren<Text>().text += (item.itemType == Item.ItemType.Extra) ? "%" : string.Empty;
                }
            }
        }
    }
}
