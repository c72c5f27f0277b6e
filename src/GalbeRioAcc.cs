/*
 * Plays the fire particle system once, unless the grandparent's name contains "Static".
 */
using UnityEngine;

public class GalbeRioAcc : MonoBehaviour {
	public ParticleSystem fire ;
	// Use this for initialization
	void Start () {
		if(!gameObject.transform.parent.parent.name.Contains("Static")){
			
			fire.Play ();
		}
	}
}
