/*
 * Fires a pooled particle effect at light1, returns it to objPool after time seconds and at once
 * fires a new one, looping for as long as the coroutine runs.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using MarchingBytes;
public class GandalfLight : MonoBehaviour {
	public GameObject light1;
	public int time;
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
		
		StartCoroutine(DestroyLightning(objLightning));
	}
	
	IEnumerator DestroyLightning(GameObject objLightning)
	{
		// time is an int, so only whole seconds are possible; with time 3 a new effect starts
		// every 3 s.
		yield return new WaitForSeconds(time);
		objPool.ReturnObjectToPool(objLightning);
		
		MoveOut();
	}
}
