/*
 * Supplies rows for a looping vertical scroll list: each new row comes from the prefab pool, is
 * attached under the content, reset in position and scale, and filled from the achievement at the
 * same index.
 */
using UnityEngine;
using UnityEngine.UI;


    public class PanelAchievement : LoopVerticalScrollRect
    {
        protected override RectTransform InstantiateNextItem(int itemIdx)
        {
            RectTransform nextItem = prefabPool.GetObjectFromPool(prefabPoolName).GetComponent<RectTransform>();
            nextItem.transform.SetParent(content, false);
            nextItem.gameObject.SetActive(true);
            nextItem.localPosition = new Vector3(0, 0, 0);
            nextItem.transform.localScale = Vector3.one;
            nextItem.GetComponent<ObjAchievement>().SetValue(PersistentSingleton<GlobalManager>.Instance.Achievements[itemIdx]);

            return nextItem;
        }
}
