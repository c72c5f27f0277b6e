/*
 * Fills a purchase confirmation popup with a title, item sprite and price, and shows the coin or
 * jelly icon that matches currencyType.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBuyItem : MonoBehaviour 
{
	public Text txtTitle;
	public Image imgItem;
	public TMPro.TextMeshProUGUI txtPrice;
	public Image imgCoin;
	public Image imgJelly;
	public void SetValue(string title, Sprite sprItem, int currencyType, double price)
	{
		txtTitle.text = title;
		imgItem.sprite = sprItem;
		// The price uses the default ToString format, so fractional prices show their decimals.
		txtPrice.text = price.ToString ();
		imgCoin.gameObject.SetActive (currencyType == (int)E_CurrencyType.Coin);
		imgJelly.gameObject.SetActive (currencyType == (int)E_CurrencyType.Jelly);
	}
}
