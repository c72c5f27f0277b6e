/*
 * Weekly scroll list: each cell comes from the prefab pool, is reset under content, and shows
 * GlobalManager.WeeklyTopPlayers at its index, so totalCount must stay within that list's size.
 */
using UnityEngine;
using UnityEngine.UI;

public class GH_PanelWeekly : LoopVerticalScrollRect {

	protected override RectTransform InstantiateNextItem(int itemIdx)
	{
		RectTransform nextItem = prefabPool.GetObjectFromPool(prefabPoolName).GetComponent<RectTransform>();
        nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		nextItem.localPosition = new Vector3(0, 0, 0);
		nextItem.transform.localScale = Vector3.one;
        nextItem.GetComponent<ObjFriend>().SetValue(GlobalManager.Instance.WeeklyTopPlayers[itemIdx]);
		return nextItem;
	}
}
