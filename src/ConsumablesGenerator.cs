/*
 * Fills the first five slots of this object's Equipment with random consumables, then has the
 * battle GUI refresh its consumable slots.
 */
using UnityEngine;

public class ConsumablesGenerator : MonoBehaviour
{
   public void GenerateConsumables()
    {
        for(int i=0;i<5;i++)
        {
            Item tempItem = DataBases.itemDatabase.GetRandomConsumable();
            GetComponent<Equipment>().EquipItemInIndex(tempItem, i);
        }

        Managers.battleGUIManager.FillConsumablesSlots();
    }
}
