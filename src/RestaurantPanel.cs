using UnityEngine;
using UnityEngine.UI;

public class RestaurantPanel : LoopVerticalScrollRect
{
	public RectTransform scrollContent;
	public LoopVerticalScrollRect scrollRect;
	public NomPageManager nompageManager;
	private bool isLoadingNextPage;

	public void Update()
	{
		// Clamps an over-pull at the top to -400, the same depth PullLoad stops following.
		if(scrollContent.localPosition.y < -400f && scrollRect.verticalNormalizedPosition > 0.99f)
		{
			scrollContent.localPosition = new Vector3(scrollContent.localPosition.x, -400f, scrollContent.localPosition.z);
		}
	}

	protected override RectTransform InstantiateNextItem(int itemIdx)
	{
		// Pooled items keep old state, so position, scale and values are reset every time.
		RectTransform nextItem = prefabPool.GetObjectFromPool(prefabPoolName).GetComponent<RectTransform>();
		nextItem.transform.SetParent(content, false);
		nextItem.gameObject.SetActive(true);
		nextItem.localPosition = new Vector3(0, 0, 0);
		nextItem.transform.localScale = Vector3.one;
		nextItem.GetComponent<ObjDiscount>().SetValue(PersistentSingleton<GlobalManager>.Instance.Outlets[itemIdx]);

		// Reaching the last loaded outlet asks for the next page, unless all outlets are loaded or
		// that page is still on its way; the feature outlet index is reset to -1 for the new page.
		if(!isLoadingNextPage && !PersistentSingleton<GlobalManager>.Instance.HasRequestedAllOulets && itemIdx == PersistentSingleton<GlobalManager>.Instance.Outlets.Count-1)
		{
			isLoadingNextPage = true;
			PersistentSingleton<GlobalManager>.Instance.OutletPageIndex++;
			PersistentSingleton<GlobalManager>.Instance.CurrentFeatureOutlet = -1;
			PersistentSingleton<OutletLoader>.Instance.GetOutletsV2(() => { isLoadingNextPage = false; nompageManager.AddOutletsCallback(); });
		}
		
		return nextItem;
	}
}
