/*
 * Swings the object between two local rotations with DOTween. Each tween's completion starts the
 * tween in the other direction, so the loop runs until active is false when a leg finishes.
 */
using UnityEngine;
using DG.Tweening;
public class RotateLight : MonoBehaviour {



	public float time;
	public bool active;
	public float angleLeft,angleRight;
	Vector3 left;
	Vector3 right;
	// Use this for initialization
	void Start () {
		// Only the X angle differs between the two ends; Y and Z stay at 90.
		left = new Vector3 (angleLeft,90, 90);
		right = new Vector3 (angleRight,90, 90);
		RotateLeft ();

	}
	


	public void RotateLeft()
	{
		 if (active) {
		transform.DOLocalRotate (left, time).OnComplete (RotateRight);
			}

	}

	public void RotateRight()
	{
		if (active) {
		transform.DOLocalRotate(right, time).OnComplete(RotateLeft);
		}
	}



}
