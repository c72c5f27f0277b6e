/*
 * Switches a label between two colors set in the Inspector, depending on whether the pointer is
 * down.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonTextColorChange : MonoBehaviour {

	public Text text;

	public Color32 colorNormal;
	public Color32 colorPress;
	
	public void ChangeTextColor(bool isPointerDown)
	{
		text.color = isPointerDown ? colorPress : colorNormal;
	}
}
