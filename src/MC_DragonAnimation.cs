using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a fire particle effect for two seconds every five seconds, first five seconds after Start.
/// </summary>
public class MC_DragonAnimation : MonoBehaviour {

    public ParticleSystem fire;
    
	void Start () {
        // InvokeRepeating finds Fire by its name string, so renaming the method silently stops the
        // repeating calls.
        InvokeRepeating("Fire", 5.0f, 5.0f);
	}
	
    void Fire() {
        fire.Play();
        StartCoroutine(Stop());
    }

    IEnumerator Stop() {
        // Stop waits two seconds, so each burst ends well before the next Fire call three seconds
        // later.
        yield return new WaitForSeconds(2f);
        fire.Stop();
    }
}
