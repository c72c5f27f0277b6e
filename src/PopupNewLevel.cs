/*
 * Fills the level-up popup with the rank sprite, level number and, when that text is assigned, a
 * congratulation line formatted with the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNewLevel : MonoBehaviour {

	private const string CONGRATS = "You have reached Level {0} !! ";
	public Image imgLevel;
	public TMPro.TextMeshProUGUI txtLevelNumber;
	public Text txtCongrats;

	public void SetValue(Sprite sprRank, int level)
	{
		imgLevel.sprite = sprRank;
		txtLevelNumber.text = level.ToString();
		if (txtCongrats != null)
		{
			txtCongrats.text = string.Format (CONGRATS, level);
		}
	}
}
