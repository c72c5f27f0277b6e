/*
 * Builds an outlet list in a dynamic scroll view and limits how far it can be pulled down from the
 * top.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestaurantScrollList : DynamicScrollView {

	public ObjDiscount objDiscount;

	void Update()
	{
		// At the top of the list (normalized position above 0.99) the content is clamped to -400,
		// the depth where PullLoad stops following it.
		if(scrollContent.localPosition.y < -400f && scrollRect.verticalNormalizedPosition > 0.99f)
		{
			scrollContent.localPosition = new Vector3(scrollContent.localPosition.x, -400f, scrollContent.localPosition.z);
		}
	}

	protected override void InitializeNewItem2<T>(T model)
	{	
		// Only outlets with a Distance of 15 or less get a card: 15 is shown, 15.01 is skipped.
		if((model as DiscountModel).Distance <= 15)
		{
			ObjDiscount obj = Instantiate(objDiscount);
			obj.transform.SetParent (gridLayout.transform);
			obj.rect.localPosition = new Vector3(0, 0, 0);
			obj.transform.localScale = Vector3.one;
			obj.gameObject.SetActive(true);
			SetValue((model as DiscountModel), obj);
		}
	}
	
	protected override void SetValueItem2<T>(T model, GameObject obj)
	{
		SetValue((model as DiscountModel), obj.GetComponent<ObjDiscount>());
	}

	public void SetValue(DiscountModel model, ObjDiscount obj)
	{
	}
}
