/*
 * Horizontal scroll list of search results: each pooled row is parented to the content, reset to
 * local origin and unit scale, and filled from SearchFriends at itemIdx.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSearchFriend : LoopHorizontalScrollRect
{
	protected override RectTransform InstantiateNextItem( int itemIdx )
	{
		RectTransform nextItem = prefabPool.GetObjectFromPool (prefabPoolName).GetComponent<RectTransform>();
		nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		nextItem.localPosition = new Vector3 (0, 0f, 0);
		nextItem.transform.localScale = UnityEngine.Vector3.one;
		nextItem.GetComponent<ObjSearchFriend> ().SetValue (PersistentSingleton<GlobalManager>.Instance.SearchFriends [itemIdx]);
		return nextItem;
	}
}
