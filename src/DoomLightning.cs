/*
 * Fires two pooled particle effects at the same moment, at light1 and light2, and repeats every 6
 * seconds. MoveOut takes both objects from objPool, the second through MoveOut1, and each
 * coroutine returns its object after 2 s.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using MarchingBytes;
public class DoomLightning : MonoBehaviour {
	public GameObject light1;
	public GameObject light2;
	Sequence seqMoveOut;
	Sequence seqMoveIn;
	public EasyObjectPool objPool;
	// Use this for initialization
	public void Start () {
		if(!gameObject.transform.parent.parent.name.Contains("Static")){
			MoveOut();
		}
	}
	
	public void MoveOut(){
		GameObject objLightning = objPool.GetObjectFromPool("Gandalf");
		
		objLightning.transform.localScale = Vector3.one;
		objLightning.transform.position = light1.transform.position;
		objLightning.GetComponent<ParticleSystem>().Play();

		MoveOut1();
		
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
	/// Only this coroutine calls MoveOut again, 4 s after the return, so the light2 effect repeats
	/// only because MoveOut calls MoveOut1.
	/// </summary>
	IEnumerator DestroyLightning(GameObject objLightning)
	{
		yield return new WaitForSeconds(2f);
		objPool.ReturnObjectToPool(objLightning);
		
		yield return new WaitForSeconds(4);
		MoveOut();
	}
	
	IEnumerator DestroyLightning1(GameObject objLightning)
	{
		yield return new WaitForSeconds(2f);
		objPool.ReturnObjectToPool(objLightning);
	}
}
