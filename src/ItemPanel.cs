/*
 * Equips currentItem into Top when its Type is 0 and into RightHand otherwise, then hides this
 * panel even if currentItem is null.
 */
using UnityEngine;
using DG.Tweening;

public class ItemPanel : MonoBehaviour
{

    public InventoryManager inventoryManager;
    public ObjItem currentItem { get; set; }


    public void BtnEquipClick()
    {
        if (currentItem != null)
        {
            inventoryManager.EquipItem(currentItem.ItemModel.Id, currentItem.ItemModel.Type == 0 ? "Top" : "RightHand");
        }
        gameObject.SetActive(false);
    }

}
