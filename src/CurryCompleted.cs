/*
 * Awards the curry-completion bonus: AnimateCompleted restores normal time scale, adds 30 score
 * and 25 credit through the game manager, then hides the completion visuals.
 */
using UnityEngine;

public class CurryCompleted : MonoBehaviour {

	public RectTransform imgCurry;
	public RectTransform txtScorePlus;
	public GameObject curryCompleted;
	private MC_GameManager gameManager;

	void Awake () {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<MC_GameManager>();
	}

	public void AnimateCompleted(){
		Time.timeScale = 1;
		gameManager.IncreaseScore(30);
		gameManager.IncreaseCredit(25);
		imgCurry.gameObject.SetActive (false);
		txtScorePlus.gameObject.SetActive (false);
		curryCompleted.gameObject.SetActive(false);
	}
		
}
