/*
 * Fills the new-rank popup: rank sprite, fixed congratulation text followed by the level number,
 * and the rank name; all three fields must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNewRank : MonoBehaviour {

	private const string CONGRATS = "Congrats! You just reach the rank ";
	public Image imgRanks;
	public Text txtCongrats;
	public Text txtRank;

	public void SetValue(Sprite sprRank, int level, string rank)
	{
		imgRanks.sprite = sprRank;
		txtCongrats.text = CONGRATS + level.ToString ();
		txtRank.text = rank;
	}
}
