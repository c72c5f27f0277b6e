/// <summary>
/// Image ids of the Select page's popups, cast to int for PopupFeedback.ShowPopup.
/// </summary>
public enum PopupConstants
{
	SHOW_INFORMATION = 0,
	INPUT_NAME = 1
}
