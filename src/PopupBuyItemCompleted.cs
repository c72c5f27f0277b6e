/*
 * Sets the item sprite of a purchase-complete popup; SetValue changes only imgItem and leaves both
 * text fields as they are.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupBuyItemCompleted : MonoBehaviour 
{
	private const string CONGRAT = "Congrats! You got 1 ";
	public Text txtTitle;
	public Image imgItem;
	public TextMeshProUGUI txtCongrat;

	public void SetValue(Sprite sprItem)
	{
		imgItem.sprite = sprItem;
	}
}
