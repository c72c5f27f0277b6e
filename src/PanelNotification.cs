/*
 * Vertical scroll list of notification rows taken from the scene's EasyObjectPool, filling each
 * row from the customer's Notifications entry at the same index.
 */
using MarchingBytes;
using UnityEngine;
using UnityEngine.UI;

public class PanelNotification : LoopVerticalScrollRect
{
    protected override void Awake()
    {
        base.Awake();
        prefabPool = GameObject.FindGameObjectWithTag("EasyPool").GetComponent<EasyObjectPool>();
    }

    protected override RectTransform InstantiateNextItem(int itemIdx)
    {
        RectTransform nextItem = prefabPool.GetObjectFromPool(prefabPoolName).GetComponent<RectTransform>();
        nextItem.transform.SetParent(content, false);
        nextItem.gameObject.SetActive(true);
        nextItem.transform.localPosition = new Vector3(0, 0, 0);
        nextItem.transform.localScale = Vector3.one;
        // The row index goes to NotificationObj.SetValue as its number argument.
        nextItem.GetComponent<NotificationObj>().SetValue(PersistentSingleton<GlobalManager>.Instance.Customer.Notifications[itemIdx],itemIdx);

        return nextItem;

    }
}
