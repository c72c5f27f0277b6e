/*
 * Vertical scroll list of album rows that takes row objects from the scene's EasyObjectPool rather
 * than creating them, and fills each row from the matching entry of the customer's Albums JSON.
 */
using MarchingBytes;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class PanelAlbum : LoopVerticalScrollRect
{
    protected override void Awake()
    {
        base.Awake();
        // Needs a GameObject tagged EasyPool to exist when Awake runs.
        prefabPool = GameObject.FindGameObjectWithTag("EasyPool").GetComponent<EasyObjectPool>();
    }

    protected override RectTransform InstantiateNextItem(int itemIdx)
    {
        RectTransform nextItem = prefabPool.GetObjectFromPool(prefabPoolName).GetComponent<RectTransform>();
        nextItem.transform.SetParent(content, false);
        nextItem.gameObject.SetActive(true);
        nextItem.transform.localPosition = new Vector3(0, 0, 0);
        nextItem.transform.localScale = Vector3.one;
        nextItem.GetComponent<AlbumObj>().SetValue(PersistentSingleton<GlobalManager>.Instance.Customer.Albums[itemIdx].AsObject);
        return nextItem;

    }

}
