/*
 * Finds the tagged MC_GameManager component once in Awake and keeps it.
 */
using UnityEngine;

public class MC_ExplosionCollider : MonoBehaviour {
	MC_GameManager gameManager;

	// Use this for initialization
	void Awake () {

		gameManager = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<MC_GameManager> ();

	}
}
