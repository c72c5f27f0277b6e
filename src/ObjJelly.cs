/*
 * Stores a product id and shows the given value and price strings in two TextMeshPro labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjJelly : MonoBehaviour 
{
	public TMPro.TextMeshProUGUI txtValue;
	public TMPro.TextMeshProUGUI txtPrice;
	public string ProductId { get; set;}

	public void SetValue(string _productId, string _value, string _price)
	{
		ProductId=_productId ;
		txtValue.text = _value;
		txtPrice.text = _price;
	}
}
