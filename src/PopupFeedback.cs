/*
 * Fills one popup with an optional image, a title, a message and either one button or an OK/Cancel
 * pair, and stores the callbacks the buttons invoke. Both ShowPopup overloads take the image from
 * sprImages by index, with -1 hiding it. Both size the button labels by text length and switch to
 * a long-text field past 70 characters. BtnOkClick and BtnCancelClick play a button sound, then
 * call the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class PopupFeedback : MonoBehaviour {

	public Image img;
	public Text txtTitle;
	public Text txtFeedback;
	public Text txtFeedbackLong;


	public Button btnOne;
	public TextMeshProUGUI txtOne;

	public Button btnOK;
	public TextMeshProUGUI txtOk;

	public Button btnCancel;
	public TextMeshProUGUI txtCancel;


	public Sprite[] sprImages;

	/// <summary>
	/// Image ids (indexes into sprImages) of the popups, by the name their callers use.
	/// </summary>
	public static class POPUPTYPE { public const int INFO = 0, LOCATION = 6, COMPLETE = 8; }
	public static class PopupTypeEnum { public const int BoldedTitle = 0, ThreeButton = 8; }
	/// <summary>
	/// Several names share a value here: _1BTNG and _2BTNG are both 1, and _1BTNR and _2BTNR are
	/// both 2.
	/// </summary>
	public static class PopupType { public const int _1BTN = 0, _1BTNG = 1, _1BTNR = 2, _2BTNG = 1, _2BTNR = 2; }

	public delegate void FunctionOk();
	public delegate void FunctionCancel();

	/// <summary>
	/// These hold the callbacks set by the last ShowPopup call, which the next OK or Cancel click
	/// invokes.
	/// </summary>
	FunctionOk functionOkClick;
	FunctionCancel functionCancelClick;                        

	public void ShowPopup(int imgId, string title, string feedback, string btnOkText, string btnCancelText, FunctionOk functionOk, FunctionCancel functionCancel)
	{
		if (imgId == -1) {
			img.gameObject.SetActive (false);
		} else {
			img.gameObject.SetActive (true);
			img.sprite = sprImages [imgId];
		}
	

		btnOne.gameObject.SetActive(false);
		btnOK.gameObject.SetActive(true);
		btnCancel.gameObject.SetActive (true);

		txtTitle.text = title;
		txtFeedback.text = feedback;

		txtOk.text = btnOkText;
		// Labels longer than 7 characters get font size 48 and the rest get 60. "Continue" (8
		// characters) gives 48, and "OK" gives 60.
		txtOk.fontSize = btnOkText.Length > 7 ? 48 : 60;

		txtCancel.text = btnCancelText;
		txtCancel.fontSize = btnCancelText.Length > 7 ? 48 : 60;

		functionOkClick = functionOk;
		functionCancelClick = functionCancel;


		// Only a title that is exactly "Error" turns red-orange (255,78,60). Any other title is
		// white, which resets the color left by an earlier popup.
		if (title.Equals ("Error")) {
			txtTitle.color = new Color32 (255, 78, 60, 255);
		} else {
			txtTitle.color = Color.white;
		}

		// Past 70 characters, the long field replaces the short one and the image is switched on,
		// even when imgId was -1.
		if (feedback.Length > 70) {
			txtFeedback.gameObject.SetActive (false);
			img.gameObject.SetActive (true);
			txtFeedbackLong.gameObject.SetActive (true);
			txtFeedbackLong.text = feedback;
		} else {
			txtFeedback.gameObject.SetActive (true);
			txtFeedbackLong.gameObject.SetActive (false);
			txtFeedback.text = feedback;
		}
	}

	public void ShowPopup(int imgId, string title, string feedback, string btnOneText, FunctionOk functionOk)
	{
		if (imgId == -1) {
			img.gameObject.SetActive (false);
		} else {
			img.gameObject.SetActive (true);
			img.sprite = sprImages [imgId];
		}

		// Image 3 is drawn at 1.5 scale. Every other id resets it to unit scale, so an earlier
		// popup's scale does not carry over.
		if (imgId == 3) {
			img.gameObject.GetComponent<RectTransform> ().localScale = new Vector3 (1.5f, 1.5f, 1);
		} else {
			img.gameObject.GetComponent<RectTransform> ().localScale = Vector3.one;
		}

		btnOne.gameObject.SetActive(true);
		btnOK.gameObject.SetActive(false);
		btnCancel.gameObject.SetActive (false);

		txtTitle.text = title;


		txtOne.text = btnOneText;
		txtOne.fontSize = btnOneText.Length > 7 ? 48 : 60;

		// Only the OK callback is replaced. A cancel callback from an earlier two-button call
		// stays stored.
		functionOkClick = functionOk;

		if (title.Equals ("Error")) {
			txtTitle.color = Color.red;
		} else {
			txtTitle.color = Color.white;
		}

		if (feedback.Length > 70) {
			txtFeedback.gameObject.SetActive (false);
			img.gameObject.SetActive (true);
			txtFeedbackLong.gameObject.SetActive (true);
			txtFeedbackLong.text = feedback;
		} else {
			txtFeedback.gameObject.SetActive (true);
			img.gameObject.SetActive (imgId != -1);
			txtFeedbackLong.gameObject.SetActive (false);
			txtFeedback.text = feedback;
		}
	}

	public void BtnOkClick()
	{
		PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");
		functionOkClick ();

	}

	public void BtnCancelClick()
	{
		PersistentSingleton<SoundController>.Instance.PlaySound ("Btn");
		functionCancelClick ();
	}


}
