/// <summary>
/// The currency an item is priced in, numbered as ItemModel.TypeCurrency: 1 jelly, 2 credit (coin).
/// </summary>
public enum E_CurrencyType
{
	Jelly = 1,
	Coin = 2
}
