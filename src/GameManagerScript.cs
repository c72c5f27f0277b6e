/*
 * Runs the menu flow and keeps the score and diamond tallies. Each menu button plays a click sound
 * through the tagged SoundManager, then turns Canvas components on or off by tag. The "1" methods
 * move between the main menu and the shop or options screen, and also hide or show the level
 * through GameLoopScript. The "2" methods do the same from the game-over menu. The current score
 * lives only in memory, while the best score and the diamond count are saved in PlayerPrefs and
 * copied into several Text labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour {
	/// <summary>
	/// The two shop-show methods always set exitToMainMenu and exitToGameOverMenu opposite to each
	/// other, depending on which menu opened the shop; exitToMainMenu2 and exitToGameOverMenu2 work
	/// the same way for the options screen.
	/// </summary>
	public GameObject exitToMainMenu;
	public GameObject exitToGameOverMenu;
	public GameObject exitToMainMenu2;
	public GameObject exitToGameOverMenu2;
	/// <summary>
	/// Every one of these labels must be assigned in the inspector, because Start writes to them
	/// through updateTopScore and updateDiamondsCountDisplay without any null check.
	/// </summary>
	public Text gameOverLastScore, gameOverBestScore, mainMenuBestScore, gameOverDiamonds,mainMenuDiamonds,shopMenuDiamonds;
	/// <summary>
	/// diamondCount starts at 0 and stays 0 while no value is saved; bestScore stays 0 until
	/// getTopScore finds a saved value.
	/// </summary>
	private int currentScore = 0, bestScore = 0,diamondCount;

	// Use this for initialization
	void Start () {
		// Order matters: the saved best must be loaded before updateTopScore compares against it.
		// Otherwise a currentScore of 0 would make the labels show a best of 0.
		getTopScore ();
		updateTopScore ();
		updateDiamondsCountDisplay ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Opened from the main menu, so it enables exitToMainMenu; hideShopMenu1 is the matching close
	/// and shows the level elements hidden here.
	/// </summary>
	public void showShopMenu1(){
		GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManagerScript>().playClickSound();
		exitToMainMenu.SetActive(true);
		exitToGameOverMenu.SetActive (false);
		GameObject.FindGameObjectWithTag ("MainMenu").GetComponent <Canvas> ().enabled = false;
		GameObject.FindGameObjectWithTag ("ShopMenu").GetComponent <Canvas> ().enabled = true;
		GameObject.FindGameObjectWithTag ("GameLoop").GetComponent <GameLoopScript> ().HideLevelElements ();
	}

	public void hideShopMenu1(){
		GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManagerScript>().playClickSound();
		GameObject.FindGameObjectWithTag ("MainMenu").GetComponent <Canvas> ().enabled = true;
		GameObject.FindGameObjectWithTag ("ShopMenu").GetComponent <Canvas> ().enabled = false;
		GameObject.FindGameObjectWithTag ("GameLoop").GetComponent <GameLoopScript> ().showLevelElements ();
	}

	/// <summary>
	/// Options counterpart of showShopMenu1, using the second pair of exit objects;
	/// hideOptionsMenu1 reverses it.
	/// </summary>
	public void showOptionsMenu1(){
		GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManagerScript>().playClickSound();
		exitToMainMenu2.SetActive(true);
		exitToGameOverMenu2.SetActive (false);
		GameObject.FindGameObjectWithTag ("MainMenu").GetComponent <Canvas> ().enabled = false;
		GameObject.FindGameObjectWithTag ("OptionsMenu").GetComponent <Canvas> ().enabled = true;
		GameObject.FindGameObjectWithTag ("GameLoop").GetComponent <GameLoopScript> ().HideLevelElements ();
	}

	public void hideOptionsMenu1(){
		GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<SoundManagerScript> ().playClickSound();
		GameObject.FindGameObjectWithTag ("MainMenu").GetComponent <Canvas> ().enabled = true;
		GameObject.FindGameObjectWithTag ("OptionsMenu").GetComponent <Canvas> ().enabled = false;
		GameObject.FindGameObjectWithTag ("GameLoop").GetComponent <GameLoopScript> ().showLevelElements ();
	}

	/// <summary>
	/// The score and its HUD text are reset to 0 before newGameInit runs, so incrementScore calls
	/// from the new run count up from zero. Both menus are animated out by clearing their "show"
	/// flag.
	/// </summary>
	public void startNewGame(){
		GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<SoundManagerScript> ().playClickSound();
		GameObject.FindGameObjectWithTag ("MainMenu").GetComponent<Animator> ().SetBool ("show",false);
		GameObject.FindGameObjectWithTag ("GameOverMenu").GetComponent<Animator> ().SetBool ("show",false);
		currentScore = 0;
		GameObject.FindGameObjectWithTag ("GameHUD").GetComponent <Canvas> ().enabled = true;
		GameObject.FindGameObjectWithTag ("CurrentScore").GetComponent <Text> ().text = "0";
		GameObject.FindGameObjectWithTag ("GameLoop").GetComponent <GameLoopScript> ().newGameInit ();
		GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<SoundManagerScript>().playGameMusic();
	}

	/// <summary>
	/// Each call adds exactly one point; at 4 the score becomes 5 and the CurrentScore text reads
	/// "5".
	/// </summary>
	public void incrementScore(){
		currentScore++;
		GameObject.FindGameObjectWithTag ("CurrentScore").GetComponent <Text> ().text = ""+currentScore;
	}

	/// <summary>
	/// updateTopScore runs first, so the game-over labels already hold the final and best scores
	/// when the menu animates in.
	/// </summary>
	public void showGameOverMenu(){
		updateTopScore ();
		GameObject.FindGameObjectWithTag ("GameHUD").GetComponent <Canvas> ().enabled = false;
		GameObject.FindGameObjectWithTag ("GameOverMenu").GetComponent<Animator> ().SetBool ("show",true);
		GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<SoundManagerScript>().playGameOver();
	}

	/// <summary>
	/// Game-over counterpart of showShopMenu1: it sets the exit objects the other way round and
	/// leaves the level elements alone, as hideShopMenu2 does too.
	/// </summary>
	public void showShopMenu2(){
		GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManagerScript>().playClickSound();
		exitToMainMenu.SetActive(false);
		exitToGameOverMenu.SetActive (true);
		GameObject.FindGameObjectWithTag ("GameOverMenu").GetComponent <Canvas> ().enabled = false;
		GameObject.FindGameObjectWithTag ("ShopMenu").GetComponent <Canvas> ().enabled = true;
	}

	public void showOptionsMenu2(){
		GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManagerScript>().playClickSound();
		exitToMainMenu2.SetActive(false);
		exitToGameOverMenu2.SetActive (true);
		GameObject.FindGameObjectWithTag ("GameOverMenu").GetComponent <Canvas> ().enabled = false;
		GameObject.FindGameObjectWithTag ("OptionsMenu").GetComponent <Canvas> ().enabled = true;
	}

	public void hideShopMenu2(){
		GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManagerScript>().playClickSound();
		GameObject.FindGameObjectWithTag ("GameOverMenu").GetComponent <Canvas> ().enabled = true;
		GameObject.FindGameObjectWithTag ("ShopMenu").GetComponent <Canvas> ().enabled = false;
	}
	
	public void hideOptionsMenu2(){
		GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManagerScript>().playClickSound();
		GameObject.FindGameObjectWithTag ("GameOverMenu").GetComponent <Canvas> ().enabled = true;
		GameObject.FindGameObjectWithTag ("OptionsMenu").GetComponent <Canvas> ().enabled = false;
	}

	/// <summary>
	/// If nothing has been saved yet, bestScore keeps its current value.
	/// </summary>
	private void getTopScore(){
		if(PlayerPrefs.HasKey("bestScore")){
			bestScore = PlayerPrefs.GetInt ("bestScore");
		}
	}

	/// <summary>
	/// Saves only when the run beats the stored best. With a best of 12, a score of 15 is saved and
	/// shown as both last and best, while a score of 9 leaves 12 stored and shows last 9, best 12.
	/// </summary>
	private void updateTopScore(){
		if (currentScore > bestScore) {
			// store new best score
			PlayerPrefs.SetInt ("bestScore", currentScore);
			bestScore = currentScore;
			gameOverBestScore.text = "" + bestScore;
			gameOverLastScore.text = "" + currentScore;
			mainMenuBestScore.text = "" + bestScore;
		} else {
			gameOverBestScore.text = "" + bestScore;
			gameOverLastScore.text = "" + currentScore;
			mainMenuBestScore.text = "" + bestScore;
		}
	}

	/// <summary>
	/// Rereads the count from PlayerPrefs when the key exists, then writes it to all three labels;
	/// without a saved key the in-memory count is shown as it is.
	/// </summary>
	public void updateDiamondsCountDisplay(){
		if(PlayerPrefs.HasKey("diamondCount")){
			diamondCount = PlayerPrefs.GetInt ("diamondCount");
			gameOverDiamonds.text = "" + diamondCount;
			mainMenuDiamonds.text = "" + diamondCount;
			shopMenuDiamonds.text = "" + diamondCount;
		}else{
			gameOverDiamonds.text = "" + diamondCount;
			mainMenuDiamonds.text = "" + diamondCount;
			shopMenuDiamonds.text = "" + diamondCount;
		}
	}

	/// <summary>
	/// Adds to the in-memory total and saves it before refreshing the labels, so the reread in
	/// updateDiamondsCountDisplay gets the new value.
	/// </summary>
	public void awardDiamonds(int award){
		GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManagerScript>().playAwardSound();
		diamondCount += award;
		PlayerPrefs.SetInt ("diamondCount", diamondCount);
		updateDiamondsCountDisplay ();
	}

	public int getPlayerDiamonds(){
		return diamondCount;
	}

	/// <summary>
	/// Clamped at zero: with 3 diamonds, reducing by 5 gives -2, which becomes 0 before it is saved
	/// and shown.
	/// </summary>
	public void reduceDimondCount(int reduceAmount){
		diamondCount -= reduceAmount;
		if (diamondCount <= 0) {
			diamondCount = 0;
		}
		PlayerPrefs.SetInt ("diamondCount", diamondCount);
		updateDiamondsCountDisplay ();
	}
}
