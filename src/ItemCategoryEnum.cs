/// <summary>
/// An item's category: 0 a shop item, 1 a merchant item, 2 a virtual (gachapon) item.
/// </summary>
public enum ItemCategoryEnum
{
	ITEM,
	MERCH,
	VIRTUAL
}
