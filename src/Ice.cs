/*
 * Shows an ice sprite, shakes it twice after a two-second wait, then hides it, plays the break
 * particles for 0.4 seconds and returns the object to the pool.
 */
using UnityEngine;
using DG.Tweening;
using MarchingBytes;
using System.Collections;

public class Ice : MonoBehaviour
{
    public float time;

    public ParticleSystem breakEffect;
    private EasyObjectPool objPool;

    void Start()
    {

    }

    public void Shake()
    {
        // The pool is looked up on each Shake so that BreakHelper can hand this object back when
        // the sequence ends.
        objPool = GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>();

        GetComponent<SpriteRenderer>().enabled = true;
        Sequence seq = DOTween.Sequence();

        seq.AppendInterval(2);
        seq.Append(transform.DOShakePosition(0.3f, 0.1f));
        seq.AppendInterval(0.5f);
        seq.Append(transform.DOShakePosition(0.3f, 0.1f));
        seq.AppendInterval(0.5f);
        seq.AppendCallback(Break);
    }

    void Break()
    {
        StartCoroutine(BreakHelper());
    }

    IEnumerator BreakHelper()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        breakEffect.gameObject.SetActive(true);
        breakEffect.Play();
        yield return new WaitForSeconds(0.4f);
        breakEffect.gameObject.SetActive(false);

        objPool.ReturnObjectToPool(gameObject);
    }
}
