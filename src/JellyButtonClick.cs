/*
 * Tints three images with the pressed color while the pointer is down on this object, and restores
 * the normal color on release, so the three parts act as one button face.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JellyButtonClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public Color colorNormal;
	public Color colorPress;

	public Image imgTop;
	public Image imgMid;
	public Image imgBottom;




	public void ChangeColorWhenClicked()
	{
		imgTop.color = colorPress;
		imgMid.color = colorPress;
		imgBottom.color = colorPress;
	}

	public void ChangeColorToNormal()
	{
		imgTop.color = colorNormal;
		imgMid.color = colorNormal;
		imgBottom.color = colorNormal;
	}

	#region IPointerDownHandler implementation

	/// <summary>
	/// The EventSystem calls these two handlers. OnPointerUp reaches the object that got the press
	/// even if the pointer has moved off, so the color is still restored.
	/// </summary>
	public void OnPointerDown (PointerEventData evt)
	{
		ChangeColorWhenClicked ();
	}
	#endregion

	#region IPointerUpHandler implementation
	public void OnPointerUp (PointerEventData evt)
	{
		ChangeColorToNormal ();
	}
	#endregion
}
