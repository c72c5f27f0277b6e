/*
 * Starts or stops the color cycle on each direct child, and every child must carry a
 * ColorChangeOverTimeUI.
 */
using UnityEngine;

public class EffectShiny : MonoBehaviour {

	public void StartEffect()
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.GetComponent<ColorChangeOverTimeUI>().Move();	
		}
	}

	public void Stop()
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.GetComponent<ColorChangeOverTimeUI>().Stop();
		}
	}
}
