/*
 * Shakes the RectTransform's anchored position every time seconds by counting down in Update and
 * resetting the timer before each shake.
 */
using UnityEngine;
using DG.Tweening;

public class ShakeOverTimeLeftRight : MonoBehaviour {



	public float time;
	private float countingTime;
	private RectTransform rectTransform;
	void Start () {
		countingTime=time;
		rectTransform = GetComponent<RectTransform> ();

	}

	// Update is called once per frame
	void Update () {
		if ((countingTime -= Time.deltaTime) <= 0) {
			countingTime = time;
			Shake ();
		}
	}

	public void Shake()
	{

		// A one-second shake of strength 5 with vibrato 5, no randomness, and snapping to whole
		// pixels.
		rectTransform.DOShakeAnchorPos (1, 5, 5, 0, true);

	}
}
