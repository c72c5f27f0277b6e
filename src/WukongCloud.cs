/*
 * Repeatedly plays one pooled particle object at light1's position. MoveOut takes the object from
 * the pool, resets its scale, places it and plays it. DestroyLightning returns it after 12 s and
 * calls MoveOut for the next round.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MarchingBytes;
using UnityEngine;
using UnityEngine.UI;

public class WukongCloud : MonoBehaviour {
    public GameObject light1,light2;
    
    Sequence seqMoveOut;
    Sequence seqMoveIn;
    public EasyObjectPool objPool;
    // Use this for initialization
    void Start () {
        // Runs only when the grandparent's name lacks "Static".
        if (!transform.parent.parent.name.Contains("Static")) {
            MoveOut();
        }
    }
	
    public void MoveOut() {

        GameObject objLightning = objPool.GetObjectFromPool("Gandalf");
 

        objLightning.transform.localScale = Vector3.one;
 

        objLightning.transform.position = light1.transform.position;

        objLightning.GetComponent<ParticleSystem>().Play();

        StartCoroutine(DestroyLightning(objLightning));
    }

    private IEnumerator DestroyLightning(GameObject objLightning)
    {
        yield return new WaitForSeconds(12f);

        objPool.ReturnObjectToPool(objLightning);
        
        MoveOut();
    }
}
