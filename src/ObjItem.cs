/*
 * Shows one inventory slot and, on click, fills the inventory's shared detail panel. SetValue
 * chooses a frame through itemManager from three inputs: SlotType gives the frame index and
 * whether the item picture shows, CategoryNum gives the frame family, and for virtual items
 * RarityNum picks common, rare or super. BtnItemClick reads the stored ItemModel, so SetValue must
 * run before the first click. Combinations that match no branch leave the previous frame sprite in
 * place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ObjItem : MonoBehaviour
{
	public Image imgFrame;
	public Image imgItem;

	public Color normalItemNameColor;
	public Color merchantItemNameColor;
	public ItemPanelManager itemManager;
	public InventoryManager inventoryManager;

	/// <summary>
	/// Last model passed to SetValue; BtnItemClick reads it.
	/// </summary>
	public ItemModel ItemModel { get; set;}

	public void SetValue(ItemModel model)
	{
		SetValue (model.Id, model);
	}
	/// <summary>
	/// id picks the item picture and may differ from model.Id; the one-argument overload passes
	/// model.Id.
	/// </summary>
	public void SetValue(int id, ItemModel model)
	{
		// Turned on first because slots 2 and 3 hide it and the object may be reused.
		imgItem.gameObject.SetActive (true);
		ItemModel = model;
		// Slots 0 and 1 show the item picture with frame index 0 and 1; slot 2 hides it with index
		// 0; slot 3 hides it with index 2. Other values only show the picture object.
		if (ItemModel.SlotType == 0 )
		{
			if (ItemModel.CategoryNum == (int)ItemCategoryEnum.ITEM)
			{
				imgFrame.sprite = itemManager.GetItemFrames (0, false);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.MERCH)
			{
				// Merch frames are the only ones requested with true.
				imgFrame.sprite = itemManager.GetMerchItemFrames (0, true);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.VIRTUAL)
			{
				if (ItemModel.RarityNum == 0)
				{
					imgFrame.sprite = itemManager.GetItemFrames (0, false);
				}
				else if (ItemModel.RarityNum == 1)
				{
					imgFrame.sprite = itemManager.GetRareItemFrames (0, false);
				}
				else if (ItemModel.RarityNum == 2)
				{
					imgFrame.sprite = itemManager.GetSuperItemFrames (0, false);
				}
			}

			imgItem.sprite = itemManager.GetSpriteItem (id); 
		}
		else if (ItemModel.SlotType == 1)
		{
			imgItem.sprite = itemManager.GetSpriteItem (id); 
			if (ItemModel.CategoryNum == (int)ItemCategoryEnum.ITEM)
			{
				imgFrame.sprite = itemManager.GetItemFrames (1, false);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.MERCH)
			{
				imgFrame.sprite = itemManager.GetMerchItemFrames (1, true);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.VIRTUAL)
			{
				if (ItemModel.RarityNum == 0)
				{
					imgFrame.sprite = itemManager.GetItemFrames (1, false);
				}
				else if (ItemModel.RarityNum == 1)
				{
					imgFrame.sprite = itemManager.GetRareItemFrames (1, false);
				}
				else if (ItemModel.RarityNum == 2)
				{
					imgFrame.sprite = itemManager.GetSuperItemFrames (1, false);
				}
			}
		}
		else if (ItemModel.SlotType == 2)
		{
			imgItem.gameObject.SetActive (false);
			if (ItemModel.CategoryNum == (int)ItemCategoryEnum.ITEM)
			{
				imgFrame.sprite = itemManager.GetItemFrames (0, false);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.MERCH)
			{
				imgFrame.sprite = itemManager.GetMerchItemFrames (0, true);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.VIRTUAL)
			{
				if (ItemModel.RarityNum == 0)
				{
					imgFrame.sprite = itemManager.GetItemFrames (0, false);
				}
				else if (ItemModel.RarityNum == 1)
				{
					imgFrame.sprite = itemManager.GetRareItemFrames (0, false);
				}
				else if (ItemModel.RarityNum == 2)
				{
					imgFrame.sprite = itemManager.GetSuperItemFrames (0, false);
				}
			}
		}
		else if (ItemModel.SlotType == 3)
		{
			imgItem.gameObject.SetActive (false);
			if (ItemModel.CategoryNum == (int)ItemCategoryEnum.ITEM)
			{
				imgFrame.sprite = itemManager.GetItemFrames (2, false);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.MERCH)
			{
				imgFrame.sprite = itemManager.GetMerchItemFrames (2, true);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.VIRTUAL)
			{
				if (ItemModel.RarityNum == 0)
				{
					imgFrame.sprite = itemManager.GetItemFrames (2, false);
				}
				else if (ItemModel.RarityNum == 1)
				{
					imgFrame.sprite = itemManager.GetRareItemFrames (2, false);
				}
				else if (ItemModel.RarityNum == 2)
				{
					imgFrame.sprite = itemManager.GetSuperItemFrames (2, false);
				}
			}
		}
	}

	/// <summary>
	/// Slots 0 and 1 open the item panel, slot 3 opens the buy-slot panel, and any other slot does
	/// nothing.
	/// </summary>
	public void BtnItemClick()
	{
		if (ItemModel.SlotType == 0 || ItemModel.SlotType == 1) {
			
			PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
			// If the panel is already open, PopOut is called on it and the method returns without
			// refilling it.
			if (inventoryManager.panelClick.gameObject.activeSelf)
			{
				PersistentSingleton<UIUtility>.Instance.PopOut(inventoryManager.panelClick, 0.2f);
				return;
			}

			PersistentSingleton<UIUtility>.Instance.PopOut(inventoryManager.panelClick, 0.2f);
			// Equipped means the id matches either the customer's head or hand item.
			if (PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHead == ItemModel.Id || PersistentSingleton<GlobalManager>.Instance.Customer.CurrentItemHand == ItemModel.Id)
			{
				inventoryManager.panelClickEquipBtn.sprite = inventoryManager.panelClickEquippedSprite;
				inventoryManager.panelClickEquipText.text = "Equipped";
			}
			else
			{
				inventoryManager.panelClickEquipBtn.sprite = inventoryManager.panelClickEquipSprite;
				inventoryManager.panelClickEquipText.text = "Equip";
			}

			// Type 0 selects a head item and Type 1 a hand item; other types leave the previous
			// selection and IsEquipHead unchanged.
			if (ItemModel.Type == 0)
			{
				inventoryManager.CurrentItemHead = ItemModel;
				inventoryManager.IsEquipHead = true;
			}
			if (ItemModel.Type == 1)
			{
				inventoryManager.CurrentItemHand = ItemModel;
				inventoryManager.IsEquipHead = false;
			}

			inventoryManager.panelClickTxtName.text = ItemModel.Name;
			inventoryManager.panelClickTxtName.color = (ItemModel.IsMerchantItem) ? merchantItemNameColor : normalItemNameColor;
			inventoryManager.panelClickTxtDes.text = ItemModel.Description;
			inventoryManager.panelClickTxtEffect.text = ItemModel.LevelRequire.ToString();
			inventoryManager.panelClickItem.sprite = imgItem.sprite;

			// The panel always uses frame index 0, whatever index the slot itself used.
			if (ItemModel.CategoryNum == (int)ItemCategoryEnum.ITEM)
			{
				inventoryManager.panelClickItemFrame.sprite = itemManager.GetItemFrames (0, false);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.MERCH)
			{
				inventoryManager.panelClickItemFrame.sprite = itemManager.GetMerchItemFrames (0, true);
			}
			else if (ItemModel.CategoryNum == (int)ItemCategoryEnum.VIRTUAL)
			{
				if (ItemModel.RarityNum == 0)
				{
					inventoryManager.panelClickItemFrame.sprite = itemManager.GetItemFrames (0, false);
				}
				else if (ItemModel.RarityNum == 1)
				{
					inventoryManager.panelClickItemFrame.sprite = itemManager.GetRareItemFrames (0, false);
				}
				else if (ItemModel.RarityNum == 2)
				{
					inventoryManager.panelClickItemFrame.sprite = itemManager.GetSuperItemFrames (0, false);
				}
			}

			// Merchant items offer Delete and others offer Sell; exactly one of the two buttons
			// shows.
			inventoryManager.panelClickDeleteBtn.gameObject.SetActive(ItemModel.IsMerchantItem);
			inventoryManager.panelClickSellBtn.gameObject.SetActive(!ItemModel.IsMerchantItem);
		}
		else if (ItemModel.SlotType == 3)
		{
			// A click while the buy-slot panel is already showing returns without calling PopOut
			// again.
			if (inventoryManager.panelBuySlot.gameObject.activeInHierarchy)
				return;
			PersistentSingleton<UIUtility>.Instance.PopOut(inventoryManager.panelBuySlot, 0.2f);
		}
	}
}
