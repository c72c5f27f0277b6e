using UnityEngine;

/// <summary>
/// Holds a GalnotorManager reference; Start and Update are empty.
/// </summary>
public class GalnotorHyped : MonoBehaviour {
	public GalnotorManager	galnotorManager;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
