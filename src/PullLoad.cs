/*
 * Moves a loading indicator along with the list content while it is pulled down and shows a pull
 * animation meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;

public class PullLoad : MonoBehaviour {

	public RectTransform nomContent;
	public GameObject pullAnimation;
	
	private RectTransform loadRect;
	private Vector3 startPosition;

	// Use this for initialization
	void Start () {
		loadRect = GetComponent<RectTransform>();
		startPosition = loadRect.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// Between -10 and -400 the indicator follows the content, so content at -150 puts it at
		// -150; past -400 it stays where it was last placed.
		if(nomContent.localPosition.y < -10f){
			if(nomContent.localPosition.y < -400f)
			{
				return;
			}

			loadRect.localPosition = new Vector3(loadRect.localPosition.x, nomContent.localPosition.y, loadRect.localPosition.z);
			pullAnimation.SetActive(true);
		} else {
			loadRect.localPosition = startPosition;
			pullAnimation.SetActive(false);
		}
	}
}
