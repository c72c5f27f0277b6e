/*
 * Tutorial scene controller that unloads unused assets on Awake and loads the HomePage level when
 * the start button is clicked.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour 
{
	public HorizontalScrollSnapTutoria tutorialScroll;
	
	void Awake()
	{
		Resources.UnloadUnusedAssets();	
	}

	//=== Click Event ============================================================================
	public void BtnGetStartClick()
	{
		PersistentSingleton<GlobalManager>.Instance.LoadLevel("HomePage");	
	}
	//================================================================================================
}
