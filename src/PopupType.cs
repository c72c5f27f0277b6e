/// <summary>
/// Image ids of the settings page's popups, passed to PopupFeedback.ShowPopup.
/// </summary>
public static class PopupType
{
	public const int Ok = 0;
	public const int CancelOk = 0;
}
