/*
 * A horizontal looping scroll list whose cells are pooled ObjShopItem prefabs, each filled from
 * ShopManager.Items by index.
 */
using UnityEngine;

public class PanelShopItem : LoopHorizontalScrollRect
{
	public ShopManager shopManager;

	protected override RectTransform InstantiateNextItem(int itemIdx)
	{
		var nextItem = prefabPool.GetObjectFromPool(prefabPoolName).GetComponent<RectTransform>();
		// SetParent with false keeps local values, so local position and scale are reset below to
		// give the pooled object a clean layout.
		nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		nextItem.localPosition = new Vector3 (0, 0, 0);
		nextItem.transform.localScale = Vector3.one;

		// set current numer
		var item = nextItem.GetComponent<ObjShopItem>();
		item.SetValue(shopManager.Items[itemIdx]);

		return nextItem;
	}



}
