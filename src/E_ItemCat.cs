/// <summary>
/// Item categories as the server numbers them; category 2 items come from the gachapon.
/// </summary>
public enum E_ItemCat
{
	GachaponItem = 2
}
