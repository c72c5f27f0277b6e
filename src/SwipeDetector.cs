using UnityEngine;

/// <summary>
/// Follows one press of the mouse or a finger on the restaurant page. refresh forgets a press in
/// progress, so leaving the page does not carry a half-made swipe over to the next one.
/// </summary>
public class SwipeDetector : MonoBehaviour
{
	Vector2 startPosition;
	bool isPressed;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			startPosition = Input.mousePosition;
			isPressed = true;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			isPressed = false;
		}
	}

	public void refresh()
	{
		startPosition = Vector2.zero;
		isPressed = false;
	}
}
