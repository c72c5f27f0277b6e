/*
 * Scroll list of the customer's friends: each row taken from the pool is parented to the content
 * without keeping world position, reset to local origin and unit scale, and filled from Friends at
 * itemIdx.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelFriend : LoopVerticalScrollRect
{
	protected override RectTransform InstantiateNextItem( int itemIdx )
	{
		RectTransform nextItem = prefabPool.GetObjectFromPool (prefabPoolName).GetComponent<RectTransform>();
		nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		nextItem.localPosition = new Vector3 (0, 0f, 0);
		nextItem.transform.localScale = UnityEngine.Vector3.one;
		nextItem.GetComponent<ObjFriend> ().SetValue (PersistentSingleton<GlobalManager>.Instance.Customer.Friends [itemIdx]);
		return nextItem;
	}
}
