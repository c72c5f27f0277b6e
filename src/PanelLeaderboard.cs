/*
 * Scroll list of leaderboard entries: each pooled row is parented to the content, reset to local
 * origin and unit scale, and filled from GlobalManager.Leaderboards at itemIdx.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelLeaderboard : LoopVerticalScrollRect
{
	protected override RectTransform InstantiateNextItem(int itemIdx)
	{
		RectTransform nextItem = prefabPool.GetObjectFromPool(prefabPoolName).GetComponent<RectTransform>();
		nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		nextItem.localPosition = new Vector3(0, 0f, 0);
		nextItem.transform.localScale = UnityEngine.Vector3.one;
		nextItem.GetComponent<ObjFriend>().SetValue(PersistentSingleton<GlobalManager>.Instance.Leaderboards[itemIdx]);
		return nextItem;
	}
}
