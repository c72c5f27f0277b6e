/*
 * Passes start and stop requests to the ColorChangeOverTimeUI component on this same object.
 */
using UnityEngine;

public class EffectShinyBall : MonoBehaviour {

	public void StartEffect()
	{
		transform.gameObject.GetComponent<ColorChangeOverTimeUI>().Move();
	}

	public void Stop()
	{
		transform.gameObject.GetComponent<ColorChangeOverTimeUI>().Stop();
	}
}
