/*
 * Moves a pooled sprite in from one of six spots beyond the screen edges, aims it at the object
 * tagged Pot, fires one pooled metior at it, then withdraws and goes back to the pool. Init picks
 * the start point and facing, and GoIn tweens inward and calls Fire after a two-second wait. Fire
 * launches the shot and starts the GoOut coroutine, which leads to ReturnToPool. Init, GoIn and
 * Fire each return at once when gameLoop.gameStarted is false, and Hide cancels the pending steps
 * and sends the object straight out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MC_Dragon: MonoBehaviour
{

    public Animator animator;
    public GameObject mouth;
    public GameObject fireStartPos;
    GameObject[] metiorPool;
    public GameObject[] metiorTypes;

    private GameLoopScript gameLoop;

    GameObject pot;

    private int metiorCount = 5;

    bool isLeft;
    bool isTop;
    int positionId;

    /// <summary>
    /// The size of the first child's sprite bounds; its x value moves spawn points half a sprite
    /// beyond the top or bottom edge.
    /// </summary>
    Vector3 bound;
    Vector3 startPosition, endPosition;
    float yTopNear, yBotNear, xMiddle;
    Vector3 createPosition;

    CameraBounds cameraBounds;

    /// <summary>
    /// The null and zero checks keep values that are already set from being replaced.
    /// </summary>
    void Awake()
    { 
        gameLoop = GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>();
        pot = GameObject.FindGameObjectWithTag("Pot");

        if (cameraBounds == null)
        {
            cameraBounds = Camera.main.gameObject.GetComponent<CameraBounds>();
        }
        if (bound == Vector3.zero)
        {
            bound = transform.GetChild(0).GetComponent<SpriteRenderer>().bounds.size;
        }
        // yTopNear and yBotNear sit a quarter of the visible height inside the edges; with edges 5
        // and -5 the offset is 2.5, giving 2.5 and -2.5.
        float yoffset = (cameraBounds.topEdge - cameraBounds.bottomEdge) / 4;
        yTopNear = cameraBounds.topEdge - yoffset;
        yBotNear = cameraBounds.bottomEdge + yoffset;
        xMiddle = 0;

        // Saved so that ReturnToPool can put the object back where it was created.
        createPosition = transform.position;
    }

    public void Init(int lane)
    {

        if (!gameLoop.gameStarted)
        {
            return;
        }

        // Stops tweens still running on a reused object so they don't fight the new move.
        transform.DOKill();
        // Lanes 0 to 5 are top-left, bottom-left, bottom-right, top-right, top-centre and
        // bottom-centre. Any other value keeps the previous startPosition.
        switch (lane)
        {
            case 0:
                startPosition.y = cameraBounds.topEdge + bound.x / 2;
                startPosition.x = cameraBounds.leftEdge;
                break;
            case 1:
                startPosition.y = cameraBounds.bottomEdge - bound.x / 2;
                startPosition.x = cameraBounds.leftEdge;
                break;
            case 2:
                startPosition.y = cameraBounds.bottomEdge - bound.x / 2;
                startPosition.x = cameraBounds.rightEdge;
                break;
            case 3:
                startPosition.y = cameraBounds.topEdge + bound.x / 2;
                startPosition.x = cameraBounds.rightEdge;
                break;
            case 4:
                startPosition.y = cameraBounds.topEdge + bound.x / 2;
                startPosition.x = (cameraBounds.leftEdge + cameraBounds.rightEdge) / 2;
                break;
            case 5:
                startPosition.y = cameraBounds.bottomEdge - bound.x / 2;
                startPosition.x = (cameraBounds.leftEdge + cameraBounds.rightEdge) / 2;
                break;
            default:
                break;
        }

        // Points from the pot to the spawn point; its angle turns the sprite to lie along that
        // line.
        Vector3 direction = startPosition - pot.transform.position;

        if (direction != Vector3.zero)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        // On the left half the sprite is flipped by a 180° Y turn and its Z angle becomes 180
        // minus z; both branches then subtract a further 10°.
        gameObject.transform.eulerAngles = startPosition.x < xMiddle ? new Vector3(0, 180, 180 - gameObject.transform.eulerAngles.z - 10) :
            new Vector3(0, 0, gameObject.transform.eulerAngles.z - 10);

        // Stops 6 units from the start toward the pot: a start of (0,7) with the pot at the origin
        // gives a direction of (0,7) and an end of (0,1).
        endPosition = startPosition - direction.normalized * 6;

        gameObject.transform.position = startPosition;
        animator.SetInteger("Status", 0);
        GoIn();
    }

    Sequence sequenceGoIn;
    public void GoIn()
    {

        if (!gameLoop.gameStarted)
        {
            return;
        }

        SoundController.Instance.PlaySound("Dragon");

        // Kept in a field so Hide can kill it before the move or the wait ends, which stops Fire
        // from running.
        sequenceGoIn = DOTween.Sequence();
        sequenceGoIn.Append(gameObject.transform.DOMove(endPosition, 0.5f));
        sequenceGoIn.AppendCallback(() =>
        {
            animator.SetInteger("Status", 1);
        });
        sequenceGoIn.AppendInterval(2);
        sequenceGoIn.OnComplete(Fire);
    }

    public IEnumerator GoOut()
    {

        // Started by Fire, so the object stays about two seconds after firing before it leaves;
        // Hide's StopAllCoroutines cancels this.
        yield return new WaitForSeconds(1f);
        animator.SetInteger("Status", 1);
        yield return new WaitForSeconds(1f);
        gameObject.transform.DOMove(startPosition, 0.5f).OnComplete(ReturnToPool);
        animator.SetInteger("Status", 0);
    }

    public void GoOutImmediately()
    {
        gameObject.transform.DOMove(startPosition, 0.5f).OnComplete(ReturnToPool);
        animator.SetInteger("Status", 0);
    }

    void ReturnToPool()
    {
        // Puts the object back at its creation point before the pool takes it back, until Init
        // places it again.
        transform.position = createPosition;
        gameLoop.objPool.ReturnObjectToPool(this.gameObject);
    }

    public void Fire()
    {
        if (!gameLoop.gameStarted)
        {
            return;
        }

        animator.SetInteger("Status", 2);
        transform.DOShakePosition(0.5f, 0.2f, 10, 30);
        SoundController.Instance.PlayRandomSound(0);
        // Each shot takes one object from the pool and registers it in gameLoop.metiors.
        MetiorScript metior = gameLoop.objPool.GetObjectFromPool("Metior").GetComponent<MetiorScript>();
        gameLoop.metiors.Add(metior);
        metior.transform.position = fireStartPos.transform.position;
        Vector3 direction = metior.transform.position - pot.transform.position;
        if (direction != Vector3.zero)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Subtracting 90° turns the shot a quarter turn from the pot-to-spawn direction before
            // it is sent to the pot.
            angle -= 90;
            metior.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        metior.moveToPosition(pot.transform.position, false);
        metior.transform.GetChild(0).GetComponent<ParticleSystem>().Play();

        StartCoroutine(GoOut());

    }

    void initMetiorPool()
    {
        GameObject newMetior = metiorTypes[0];
        int type;
        for (int i = 0; i < this.metiorCount; i++)
        {
            type = UnityEngine.Random.Range(0, metiorTypes.Length);
            switch (type)
            {
                case 0:
                    newMetior = Instantiate(metiorTypes[type], metiorTypes[type].transform.localPosition, Quaternion.identity);
                    break;
                case 1:
                    newMetior = Instantiate(metiorTypes[type], metiorTypes[type].transform.localPosition, Quaternion.identity);
                    break;
                default:
                    break;
            }

            newMetior.SetActive(false);
            newMetior.transform.localPosition = pot.transform.position;

            metiorPool[i] = newMetior;
        }
    }

    /// <summary>
    /// Killing the sequence prevents a pending Fire, and StopAllCoroutines prevents a pending
    /// GoOut, so only the immediate exit remains.
    /// </summary>
    public void Hide()
    {
        sequenceGoIn.Kill();
        StopAllCoroutines();
        GoOutImmediately();
    }

}
