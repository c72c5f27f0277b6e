/*
 * Plays a button sound, resets every listed text to one shared color, then marks the chosen text
 * white.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeColorText : MonoBehaviour {

	public Text[] texts;
	public void ChangeColor(Text text)
	{
		PersistentSingleton<SoundController>.Instance.PlaySound("Btn");
		for(int i = 0; i < texts.Length; i++)
		{
			texts[i].color = new Color32(255, 168, 37, 255);
		}
		text.color = Color.white;
	}

}
