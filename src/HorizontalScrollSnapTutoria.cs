/*
 * Tutorial scroll snap that runs Init on Start and hides its pagination on page 5.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class HorizontalScrollSnapTutoria : HorizontalScrollSnap
{
	void Start()
	{
		Init();
	}

	protected override void ChangeBulletsInfo(int currentScene)
	{
		// Re-enabling first means leaving page 5 brings pagination back.
		Pagination.gameObject.SetActive(true);
		base.ChangeBulletsInfo(currentScene);
		if (currentScene == 5)
		{
			Pagination.gameObject.SetActive(false);
		}
	}
}
