using UnityEngine;

public class DiscountScrollList : DynamicScrollView {

	public ObjDiscount objDiscount;

	/// <summary>
	/// Adds one copy of the discount prefab to the grid, reset to local origin and unit scale. The
	/// model is not read here.
	/// </summary>
	protected override void InitializeNewItem<T>(T model)
	{
		ObjDiscount discount = Instantiate (objDiscount);
		discount.transform.SetParent (gridLayout.transform);
		discount.rect.localPosition = new Vector3 (0,0,0);
		discount.transform.localScale = Vector3.one;
		discount.gameObject.SetActive (true);
	}

}
