/*
 * Fills a recycling vertical list with style filter rows, binding each pooled row to the style at
 * the same index in GlobalManager.Styles.
 */
using UnityEngine;
using UnityEngine.UI;

public class StylePanel : LoopVerticalScrollRect
{
	protected override RectTransform InstantiateNextItem(int itemIdx)
	{
		RectTransform nextItem = prefabPool.GetObjectFromPool(prefabPoolName).GetComponent<RectTransform>();
		nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		// Pooled rows get their position and scale reset before use.
		nextItem.localPosition = new Vector3(0, 0, 0);
		nextItem.transform.localScale = Vector3.one;

		nextItem.GetComponent<ObjLocation>().SetValue(PersistentSingleton<GlobalManager>.Instance.Styles[itemIdx]);
		return nextItem;
	}
}
