/*
 * A clickable inventory entry: a click passes its own GameObject to the inventory GUI manager, and
 * ShowSelectedImg toggles its highlight image.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryOption : MonoBehaviour
{
    public int index;
    public Image characterImg;
    public Image imgSelected;

    public void ClickOnOption()
    {
        Managers.inventoryGUIManager.ClickOnOption(this.gameObject);
    }

    public void ShowSelectedImg(bool show)
    {
        imgSelected.enabled = show;
    }
}
