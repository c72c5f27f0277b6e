/*
 * Flips an on/off toggle, swaps its background sprite, writes the new state to the SettingManager
 * field chosen by type, and saves.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingSlider : MonoBehaviour
{
	public Image imgBg;
	public Sprite sprOn;
	public Sprite sprOff;

	public bool isOn { get; set; }

	public void ChangeValue (int type)
	{
		isOn = !isOn;
		if (isOn) {
			imgBg.sprite = sprOn;
		} else {
			imgBg.sprite = sprOff;
		}

		// Types 1 to 4 select notification, music, effects and contact sync; any other type still
		// flips the sprite and saves.
		switch (type) {
		case 1:
			SettingManager.Notification = isOn;
			break;
		case 2:
			SettingManager.BgmSound = isOn;
			break;
		case 3:
			SettingManager.FxSound = isOn;
			break;
		case 4:
			SettingManager.SyncContact = isOn; 
			break;
		default:
			break;
		}
		SettingManager.Save ();
	}
}
