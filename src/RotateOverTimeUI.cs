using UnityEngine;

public class RotateOverTimeUI : MonoBehaviour {

	public RectTransform rect;
	public float speed;

	private Vector3 rotateVector = new Vector3(0,0,1);// rotation axis



	// Update is called once per frame
	void Update () {
		// Scaling by deltaTime makes speed degrees per second around Z, whatever the frame rate.
		rect.Rotate(rotateVector * (speed * Time.deltaTime));
	}
}
