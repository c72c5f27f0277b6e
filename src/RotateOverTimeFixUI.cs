/*
 * Spins a UI element in steps: about every 0.1 seconds it turns the rect 30 degrees about its Z
 * axis.
 */
using UnityEngine;

public class RotateOverTimeFixUI : MonoBehaviour {
	
	public RectTransform rect;
   
    private float count;
    private Vector3 rotateVector = new Vector3(0, 0, 1);

    private void Update()
    {
        count -= Time.deltaTime;
        if(count < 0)
        {
            rect.Rotate(rotateVector * 30);
            count = 0.1f;
        }
    }
}
