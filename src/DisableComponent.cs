/*
 * Switches the PanelHeroItem component on this object on and off. A single touch that begins
 * disables it. It is re-enabled whenever objHeroPage is inactive in the hierarchy. While the page
 * is active, each frame starts a coroutine that disables it half a second later.
 */
using UnityEngine;
using System.Collections;

public class DisableComponent : MonoBehaviour {

	private PanelHeroItem panelHero;

	public RectTransform objHeroPage;

	void Start () {
		// Update and enablePanelHero both dereference panelHero, so this object needs a
		// PanelHeroItem.
		panelHero = GetComponent<PanelHeroItem> ();
	
	}
		
	

	// Update is called once per frame
	void Update () {
		if (Input.touchCount >= 1 && Input.touchCount==1) {

			if (Input.GetTouch (0).phase == TouchPhase.Began) {

				panelHero.enabled = false;
	
			}
				
		}


		if (!objHeroPage.gameObject.activeInHierarchy) {

			enablePanelHero ();
			return;
		} else {

			StartCoroutine (DisablePanelHeroLater ());
		}
			
	}
		

	public void enablePanelHero()
	{
		panelHero.enabled = true;
	}
		
	IEnumerator DisablePanelHeroLater()
	{
		yield return new WaitForSeconds (0.5f);
		panelHero.enabled = false;
	}
}
