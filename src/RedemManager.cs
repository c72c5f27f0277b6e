/*
 * Holds four input fields and a redemption popup. ShakeItOff shakes the popup for 0.5 s with
 * strength 1, 10 vibrations and randomness 45, without snapping.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RedemManager : MonoBehaviour {

	public InputField input1;
	public InputField input2;
	public InputField input3;
	public InputField input4;
	public GameObject popupRedemtion;

	public void ShakeItOff()
	{
		popupRedemtion.transform.DOShakePosition (0.5f, 1, 10, 45, false);
	}
}
