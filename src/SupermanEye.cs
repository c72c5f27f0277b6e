/*
 * Plays a looping eye-beam effect. Eight pooled particle objects are placed on eight marker
 * objects and played, the two eye rects rotate, and after a pause the objects go back to the pool.
 * The cycle restarts four seconds later. MoveOut takes and positions the objects, and MoveOut1
 * builds the DOTween sequence. destroyEye returns the objects through ReturnEyeRays, which then
 * calls MoveOut again. The eyeRay fields carry the current batch between these steps, and each
 * cycle returns its batch before MoveOut overwrites the fields.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MarchingBytes;
using UnityEngine;
using UnityEngine.UI;

public class SupermanEye : MonoBehaviour
{
    /// <summary>
    /// Marker objects; each pooled object copies the world position and rotation of its matching
    /// marker.
    /// </summary>
    public GameObject light1, light2, light3, light4, light5, light6, light7, light8;
    public RectTransform LeftEye, RightEye;
    
    GameObject eyeRay1, eyeRay2, eyeRay3, eyeRay4, eyeRay5, eyeRay6, eyeRay7, eyeRay8;
    
    Sequence seqMoveOut;
    Sequence seqMoveIn;
    public EasyObjectPool objPool;
    // Use this for initialization
    void Start () {
        // Animates only when the grandparent's name lacks "Static"; the object needs a
        // grandparent, or this line throws.
        if (!transform.parent.parent.name.Contains("Static")) {
            MoveOut();
        }
    }
	
    public void MoveOut() {
        // All eight objects come from the pool entry named "Gandalf", the same entry WukongCloud
        // uses.
        eyeRay1 = objPool.GetObjectFromPool("Gandalf");
        eyeRay2 = objPool.GetObjectFromPool("Gandalf");
        eyeRay3 = objPool.GetObjectFromPool("Gandalf");
        eyeRay4 = objPool.GetObjectFromPool("Gandalf");
        eyeRay5 = objPool.GetObjectFromPool("Gandalf");
        eyeRay6 = objPool.GetObjectFromPool("Gandalf");
        eyeRay7 = objPool.GetObjectFromPool("Gandalf");
        eyeRay8 = objPool.GetObjectFromPool("Gandalf");

        // Resets the scale so a reused object starts at unit scale, whatever scale it had before.
        eyeRay1.transform.localScale = Vector3.one;
        eyeRay2.transform.localScale = Vector3.one;
        eyeRay3.transform.localScale = Vector3.one;
        eyeRay4.transform.localScale = Vector3.one;
        eyeRay5.transform.localScale = Vector3.one;
        eyeRay6.transform.localScale = Vector3.one;
        eyeRay7.transform.localScale = Vector3.one;
        eyeRay8.transform.localScale = Vector3.one;

        eyeRay1.transform.position = light1.transform.position;
        eyeRay2.transform.position = light2.transform.position;
        eyeRay3.transform.position = light3.transform.position;
        eyeRay4.transform.position = light4.transform.position;
        eyeRay5.transform.position = light5.transform.position;
        eyeRay6.transform.position = light6.transform.position;
        eyeRay7.transform.position = light7.transform.position;
        eyeRay8.transform.position = light8.transform.position;

        eyeRay1.transform.rotation = light1.transform.rotation;
        eyeRay2.transform.rotation = light2.transform.rotation;
        eyeRay3.transform.rotation = light3.transform.rotation;
        eyeRay4.transform.rotation = light4.transform.rotation;
        eyeRay5.transform.rotation = light5.transform.rotation;
        eyeRay6.transform.rotation = light6.transform.rotation;
        eyeRay7.transform.rotation = light7.transform.rotation;
        eyeRay8.transform.rotation = light8.transform.rotation;
        
        MoveOut1();
    }
    
    public void MoveOut1()
    {
        var sequence = DOTween.Sequence();


        // The callbacks are appended with no interval between them, so all eight particle systems
        // start together at the very start of the sequence.
        sequence.AppendCallback(() =>
        {
            eyeRay1.GetComponent<ParticleSystem>().Play();
        });
        sequence.AppendCallback(() =>
        {

            eyeRay2.GetComponent<ParticleSystem>().Play();
        });
        sequence.AppendCallback(() =>
        {

            eyeRay3.GetComponent<ParticleSystem>().Play();
        });
        sequence.AppendCallback(() =>
        {

            eyeRay4.GetComponent<ParticleSystem>().Play();
        });
        sequence.AppendCallback(() =>
        {

            eyeRay5.GetComponent<ParticleSystem>().Play();
        });
        sequence.AppendCallback(() =>
        {

            eyeRay6.GetComponent<ParticleSystem>().Play();
        });
        sequence.AppendCallback(() =>
        {

            eyeRay7.GetComponent<ParticleSystem>().Play();
        });
        sequence.AppendCallback(() =>
        {

            eyeRay8.GetComponent<ParticleSystem>().Play();
        });
        
        // The tweens then run one after another: the left eye turns to 30° over 2 s, the right eye
        // turns to -45° over 1.5 s, and a 2 s pause follows, so destroyEye runs 5.5 s after the
        // beams start.
        sequence.Append(LeftEye.DORotateQuaternion(Quaternion.Euler(0, 0, 30), 2));
        sequence.Append(RightEye.DORotateQuaternion(Quaternion.Euler(0, 0, -45), 1.5f));
        sequence.AppendInterval(2).OnComplete(destroyEye);
    }
    
    public void destroyEye()
    {
        // The current batch is passed as arguments, so the coroutine works on those objects
        // whatever later happens to the fields.
        StartCoroutine(ReturnEyeRays(eyeRay1,eyeRay2,eyeRay3,eyeRay4,eyeRay5,eyeRay6,eyeRay7,eyeRay8));
    }

    private IEnumerator ReturnEyeRays(GameObject ray1,GameObject ray2,GameObject ray3,GameObject ray4,GameObject ray5,GameObject ray6,GameObject ray7,GameObject ray8)
    {
        objPool.ReturnObjectToPool(ray1);
        objPool.ReturnObjectToPool(ray2);
        objPool.ReturnObjectToPool(ray3);
        objPool.ReturnObjectToPool(ray4);
        objPool.ReturnObjectToPool(ray5);
        objPool.ReturnObjectToPool(ray6);
        objPool.ReturnObjectToPool(ray7);
        objPool.ReturnObjectToPool(ray8);

        // The objects are returned at once, and the 4 s wait is the gap before the next batch, so
        // one full cycle takes 9.5 s.
        yield return new WaitForSeconds(4f);
        MoveOut();
    }
}
