/*
 * Moves this object by the camera's vertical movement each frame divided by ParallaxFactor; with a
 * factor of 2 it moves half as far as the camera.
 */
using UnityEngine;

public class ParallaxScrolling : MonoBehaviour {

    public float ParallaxFactor;
    private Vector3 previousCameraPosition;
    private Camera mCamera;
	void Start () {
        mCamera = Camera.main;
        previousCameraPosition = mCamera.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        var cameraMove = mCamera.transform.position - previousCameraPosition;
        cameraMove.x = 0;
        cameraMove.z = 0;
        transform.position += cameraMove / ParallaxFactor;
        previousCameraPosition = mCamera.transform.position;
    }
}
