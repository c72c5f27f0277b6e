/*
 * Scroll list that takes its rows from the pool tagged EasyPool, looked up in Awake after the base
 * setup runs; rows are placed and shown but given no data.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTrophy : LoopVerticalScrollRect
{
	protected override void Awake()
	{
		base.Awake();
		prefabPool = GameObject.FindGameObjectWithTag("EasyPool").GetComponent<MarchingBytes.EasyObjectPool>();
	}
	protected override RectTransform InstantiateNextItem( int itemIdx )
	{
		RectTransform nextItem = prefabPool.GetObjectFromPool (prefabPoolName).GetComponent<RectTransform>();
		nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		nextItem.localPosition = new Vector3 (0, 0f, 0);
		nextItem.transform.localScale = Vector3.one;
		return nextItem;
	}
}
