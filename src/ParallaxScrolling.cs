using UnityEngine;

public class ParallaxScrolling : MonoBehaviour {

    public float ParallaxFactor;
    private Vector3 previousCameraTransform;
    private Camera mCamera;
	void Start () {
        mCamera = Camera.main;
        previousCameraTransform = mCamera.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        // Only the camera's vertical movement since last frame is applied. A factor of 2 moves the
        // layer half as far as the camera.
        var temp = mCamera.transform.position - previousCameraTransform;
        temp.x = 0;
        temp.z = 0;
        transform.position += temp / ParallaxFactor;
        previousCameraTransform = mCamera.transform.position;
    }
}
