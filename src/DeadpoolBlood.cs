/*
 * Fires two pooled particle effects in turn, one at light1 and then one at light2, and repeats
 * forever. MoveOut and MoveOut1 each take an object from objPool and start a coroutine that hands
 * it back later, and each coroutine also calls the other method, so the two chain into a loop.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using MarchingBytes;
public class DeadpoolBlood : MonoBehaviour {
	public GameObject light1;
	public GameObject light2;
	Sequence seqMoveOut;
	Sequence seqMoveIn;
	public EasyObjectPool objPool;
	// Use this for initialization
	public void Start () {
		// Objects whose grandparent's name contains "Static" never start the loop, and the check
		// needs a grandparent to exist.
		if(!gameObject.transform.parent.parent.name.Contains("Static")){
			MoveOut();
		}
	}

	public void MoveOut(){
		GameObject objLightning = objPool.GetObjectFromPool("Gandalf");

		objLightning.transform.localScale = Vector3.one;
		objLightning.transform.position = light1.transform.position;
		objLightning.GetComponent<ParticleSystem>().Play();

		StartCoroutine(DestroyLightning(objLightning));
	}

	public void MoveOut1(){
		GameObject objLightning = objPool.GetObjectFromPool("Gandalf");
		
		objLightning.transform.localScale = Vector3.one;
		objLightning.transform.position = light2.transform.position;
		objLightning.GetComponent<ParticleSystem>().Play();
		
		StartCoroutine(DestroyLightning1(objLightning));
	}

	/// <summary>
	/// Timeline from a MoveOut at t=0: light2 fires at 1 s, its object returns at 2 s, this object
	/// returns at 3 s, and DestroyLightning1 calls MoveOut at 6 s.
	/// </summary>
	IEnumerator DestroyLightning(GameObject objLightning)
	{
		yield return new WaitForSeconds(1.0f);
		MoveOut1();
		yield return new WaitForSeconds(2);
		objPool.ReturnObjectToPool(objLightning);
	}

	IEnumerator DestroyLightning1(GameObject objLightning)
	{
		yield return new WaitForSeconds(1.0f);
		objPool.ReturnObjectToPool(objLightning);
		yield return new WaitForSeconds(4);

		MoveOut();
	}
}
