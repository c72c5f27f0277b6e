using UnityEngine;

/// <summary>
/// The visible edges of the orthographic camera it sits on, as offsets from the camera's centre:
/// left and right from the half width, top and bottom from the half height. They are read from the
/// camera each time, so they hold from any Awake on and follow a change of size.
/// </summary>
public class CameraBounds : MonoBehaviour
{
	private Camera mCamera;

	private Camera Cam
	{
		get
		{
			if (mCamera == null)
			{
				mCamera = GetComponent<Camera>();
			}
			return mCamera;
		}
	}

	public float leftEdge		{ get { return -rightEdge; } }
	public float rightEdge		{ get { return Cam.orthographicSize * Cam.aspect; } }
	public float topEdge		{ get { return Cam.orthographicSize; } }
	public float bottomEdge		{ get { return -topEdge; } }
}
