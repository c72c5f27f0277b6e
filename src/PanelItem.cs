/*
 * Scroll list of the customer's items: each pooled row is parented to the content, reset to local
 * origin and unit scale, and filled from Items at itemIdx.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelItem : LoopVerticalScrollRect
{
	protected override RectTransform InstantiateNextItem( int itemIdx )
	{
		RectTransform nextItem = prefabPool.GetObjectFromPool (prefabPoolName).GetComponent<RectTransform>();
		nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		nextItem.localPosition = new Vector3 (0, 0f, 0);
		nextItem.transform.localScale = Vector3.one;
		nextItem.GetComponent<ObjItem> ().SetValue (PersistentSingleton<GlobalManager>.Instance.Customer.Items [itemIdx]);
		return nextItem;
	}
}
