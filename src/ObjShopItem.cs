/*
 * Fills one shop cell from an ItemModel. Non-gachapon items are gated by the customer's level.
 * Below the required level, the cell shows a lock, an unlock hint and a greyed sprite. Otherwise
 * it shows the price and the coin or jelly icon that matches the currency. Gachapon items skip the
 * level check and instead show a bright or dim light depending on ownership, plus a single rarity
 * label and no price.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjShopItem : MonoBehaviour
{
	private const string UNLOCK_REQUIRE = "Reach Lvl {0}, To Unlock";

	public Image imgCurrencyType;
	public Image imgCoin;
	public Image imgJelly;
	public TMPro.TextMeshProUGUI txtPrice;
	public Image imgItem;

	public TMPro.TextMeshProUGUI txtUnlock;
	public Image imgLock;
	public ItemModel ItemModel { get; set;}

	public ItemPanelManager itemManager;

	public RectTransform rect;

	//light-bright
	public Image LightBright, Light;

	public GameObject[] txtRarity ;


	public void SetValue(ItemModel item)
	{
		// The model is also passed through because the gachapon branch reads Owned and RarityNum
		// from it; it is stored in ItemModel only after the cell is drawn.
		SetValue(item.Id, item.TypeCurrency, item.Price, item.LevelRequire, item.CategoryNum, item.Name,item);
		this.ItemModel = item;
	}

	public void SetValue(int id,  int typeCurrency, double price, int levelRequire, int category, string name, ItemModel item)
	{
		if (category != (int)E_ItemCat.GachaponItem) {
			if (PersistentSingleton<GlobalManager>.Instance.Customer.Level < levelRequire) {
				imgLock.gameObject.SetActive (true);
				txtUnlock.gameObject.SetActive (true);
				txtPrice.gameObject.SetActive (false);

				// For example, a levelRequire of 5 gives "Reach Lvl 5, To Unlock".
				txtUnlock.text = string.Format (UNLOCK_REQUIRE, levelRequire);
				imgCoin.gameObject.SetActive (false);
				imgJelly.gameObject.SetActive (false);

				// The grey tint of 90,90,90 darkens the sprite to mark the item as locked.
				imgItem.color = new Color32 (90, 90, 90, 255);
				imgItem.sprite = itemManager.GetSpriteItem (id);
			} else {
				imgLock.gameObject.SetActive (false);
				txtUnlock.gameObject.SetActive (false);
				txtPrice.gameObject.SetActive (true);
				// If typeCurrency matches neither Coin nor Jelly, both icons stay hidden.
				imgCoin.gameObject.SetActive (typeCurrency == (int)E_CurrencyType.Coin);
				imgJelly.gameObject.SetActive (typeCurrency == (int)E_CurrencyType.Jelly);

				imgItem.color = Color.white;
				imgItem.sprite = itemManager.GetSpriteItem (id);
				txtPrice.text = price.ToString ();
			}
		} else {
			//light

			if (item.Owned == 1) {
				LightBright.gameObject.SetActive (true);
				Light.gameObject.SetActive (false);
			} else {
				LightBright.gameObject.SetActive (false);
				Light.gameObject.SetActive (true);
			}

			//light rarity

		
			for (int i = 0; i < txtRarity.Length; i++) { txtRarity [i].SetActive (false); }
			// RarityNum indexes txtRarity directly, so it must lie between 0 and txtRarity.Length
			// - 1; every label is hidden first, so exactly one ends up shown.
			txtRarity [item.RarityNum].SetActive (true);

			imgLock.gameObject.SetActive (false);
			txtUnlock.gameObject.SetActive (false);
			txtPrice.gameObject.SetActive (true);

			imgCoin.gameObject.SetActive (false);
			imgItem.color = Color.white;
			imgItem.sprite = itemManager.GetSpriteItem (id);
			// The price label is switched on above and hidden again here, so gachapon cells end
			// with no visible price.
			txtPrice.gameObject.SetActive (false);

			
		}

	}

}
