/*
 * A vertical looping scroll list whose cells are pooled ObjShopItem prefabs, each filled from
 * ShopManager.GachaponItemsByRarity.
 */
using UnityEngine;

public class PanelHeroItem : LoopVerticalScrollRect
{
	public ShopManager shopManager;

	protected override RectTransform InstantiateNextItem(int itemIdx)
	{
		var nextItem = prefabPool.GetObjectFromPool(prefabPoolName).GetComponent<RectTransform>();
		nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		nextItem.localPosition = new Vector3 (0, 0, 0);
		nextItem.transform.localScale = Vector3.one;

		// set current numer
		var item = nextItem.GetComponent<ObjShopItem>();
		// itemIdx indexes GachaponItemsByRarity directly, so it must fall within that list's
		// bounds.
		item.SetValue(shopManager.GachaponItemsByRarity[itemIdx]);

		return nextItem;
	}



}
