/*
 * Shows one item slot of the inventory screens: FillSlot and ClearSlot keep the item, the hasItem
 * flag, the icon and the background sprite in step, and pointer and drag events are passed on with
 * the slot's GameObject to the inventory GUI manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour {

    /// <summary>
    /// slotIndex is the value BattleGUIManager uses to find this slot in its consumablesSlots list
    /// and in the player's equipment, so it must match that position.
    /// </summary>
    public int slotIndex;
    public int referenceIndex;

    public SlotType type;

    [Header("Item")]
    public bool hasItem = false;
    public Item item;
    public Item.ItemType allowedItemType;

    [Header("Images Obj")]
    public Image specialImgObj;
    public  Image itemImgObj;
    public Image selectedImgObj;

    [Header("Sprites")]
    public Sprite noItemImg;
    public Sprite weaponSlotImg;
    public Sprite clothesSlotImg;
    public Sprite extraSlotImg;
    public Sprite consumableSlotImg;

    public bool isEnabled = true;

    public void ClearSlot()
    {
        itemImgObj.enabled = false;
        itemImgObj.sprite = null;
        // An empty Item takes the place of the old one rather than null, so code reading slot.item
        // after a clear still gets an object.
        item = new Item();
        hasItem = false;

        // Only equipment slot types have the special background image, which is shown while they
        // are empty and hidden while they hold an item.
        switch (type)
        {
            case SlotType.Equipment:
            case SlotType.PlayerEquipment:
                ShowEquipmentBgImg(true);
                break;
            default:
                break;
        }

        // The background sprite goes back to the neutral image, while FillSlot picks a sprite by
        // item type.
        GetComponent<Image>().sprite = noItemImg;
    }

    public void FillSlot(Item item)
    {
        itemImgObj.enabled = true;
        itemImgObj.sprite = item.icon;
        this.item = item;
        hasItem = true;

        switch (type)
        {
            case SlotType.Equipment:
            case SlotType.PlayerEquipment:
                ShowEquipmentBgImg(false);
                break;
            default:
                break;
        }

        switch (item.itemType)
        {
            case Item.ItemType.Weapon:
                GetComponent<Image>().sprite = weaponSlotImg;
                break;
            case Item.ItemType.Clothes:
                GetComponent<Image>().sprite = clothesSlotImg;
                break;
            case Item.ItemType.Extra:
                GetComponent<Image>().sprite = extraSlotImg;
                break;
            case Item.ItemType.Consumable:
                GetComponent<Image>().sprite = consumableSlotImg;
                break;
        }
    }

    public void ActiveSlot(bool active)
    {
        isEnabled = active;
        // isEnabled mirrors the GameObject's active state, so a hidden slot also stops receiving
        // pointer events.
        gameObject.SetActive(active);
    }

    public void ShowSelectedImg(bool show)
    {
        selectedImgObj.enabled = show;
    }

    private void ShowEquipmentBgImg(bool show)
    {
        specialImgObj.enabled = show;
    }

    public void PointerEnter()
    {
        Managers.inventoryGUIManager.EnterOnSlot(this.gameObject);
    }

    public void PointerExit()
    {
        Managers.inventoryGUIManager.ExitFromSlot();
    }

    public void PointerDown()
    {
        Managers.inventoryGUIManager.ClickOnSlot(this.gameObject);
    }

    public void Drag()
    {
        Managers.inventoryGUIManager.DragSlot(this.gameObject);
    }

    public void EndDrag()
    {
        Managers.inventoryGUIManager.EndDragSlot(this.gameObject);
    }

    /// <summary>
    /// Equipment and PlayerEquipment share the background-image behaviour in ClearSlot and
    /// FillSlot; the other types only change the icon and the sprite.
    /// </summary>
    public enum SlotType { Inventory, Equipment, PlayerEquipment, Shop, Other};
}
