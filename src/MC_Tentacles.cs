/*
 * Runs one pooled tentacle enemy through a timed cycle. Init places it and calls GoIn, which
 * slides the tentacle sprite up and then calls FlashRed. FlashRed flashes the sprite and, after
 * 3.6 seconds, calls Rotate to move the object along the DOTweenPath. RotateCompleted then either
 * retracts the tentacle or, for a red tentacle, flashes again and calls Fire, which launches a
 * pooled meteor at the pot. Both branches end in GoOut and ReturnToPool. Hide can cancel the cycle
 * at any point, because every pending step lives in a tween, in a sequence tagged with this
 * object, or in a coroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MC_Tentacles : MonoBehaviour 
{
    /// <summary>
    /// Name of the material property that sets the overlay colour on tentaclesFlash.
    /// </summary>
    private const string FLASH_COLOR = "_FlashColor";
    
    /// <summary>
    /// tentacles is the sprite that slides. tentaclesMask's local position is its hidden resting
    /// place. tentaclesFlash is an overlay that fades in and out.
    /// </summary>
    public SpriteRenderer tentacles, tentaclesMask, tentaclesFlash;
    
    public BoxCollider2D boxCollider;
    
    public GameObject fireStartPos;
    
    public DOTweenPath path;
    
    private GameObject[] metiorPool;
    
    private GameLoopScript gameLoop;
    
    private GameObject pot;
    
    private CameraBounds cameraBounds;
    
    private Vector3 bound, startPosition, endPosition, createPosition;
    
    private float yTopNear, yBotNear;

    private bool isTop;

    /// <summary>
    /// Holds only the most recently created GoIn or FlashRed sequence, because FlashRed replaces
    /// it, so Hide kills just that one.
    /// </summary>
    private Sequence sequenceGoIn;
    
    private bool canRotate;

    private Vector3 direction;

    private int metiorCount = 5;

    private float degreesPerSecond = -60f;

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
            // Computed only while still zero, from the first child's SpriteRenderer bounds.
            bound = transform.GetChild(0).GetComponent<SpriteRenderer>().bounds.size;
        }
        
        // The near lines sit a quarter of the camera height inside each edge: with top 5 and
        // bottom -5, the distance is 2.5, so yTopNear is 2.5 and yBotNear is -2.5.
        var distance = (cameraBounds.topEdge - cameraBounds.bottomEdge) / 4;
        yTopNear = cameraBounds.topEdge - distance;
        yBotNear = cameraBounds.bottomEdge + distance;
        
        // Remembered so ReturnToPool can put the object back where the pool created it.
        createPosition = transform.position;
    }
    
    // Use this for initialization
    public void Init (Vector3 pos, bool isRed)
    {
        // Outside a running game the call is ignored and the object keeps its previous state.
        if (!gameLoop.gameStarted)
        {
            return;
        }
        
        // RandomAnimation turns the Animator back on after a random 0 to 1 second delay, so
        // instances do not start animating at the same moment.
        gameObject.GetComponent<Animator>().enabled = false;
        
        // Clears tweens left on the transform from a previous use of this pooled object.
        transform.DOKill();
        
        tentaclesFlash.gameObject.SetActive(false);
        
        gameObject.transform.position = pos;
        
        direction = (transform.position - gameLoop.pot.transform.position);
        
        // Starts the tentacle at the mask's position, the same local position GoOut returns it to.
        tentacles.transform.localPosition = tentaclesMask.transform.localPosition;

        StartCoroutine(RandomAnimation());
        
        GoIn(isRed);
    }

    private Vector3 RandomPosition()
    {
        return Vector3.zero;
    }
    
    private IEnumerator RandomAnimation()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f));
        
        gameObject.GetComponent<Animator>().enabled = true;
    }
    
    public void GoIn(bool isRed)
    {
        canRotate = false;
        
        tentacles.color = Color.white;
        
        sequenceGoIn = DOTween.Sequence();
        
        // Rises to local y 0 over 0.5 seconds, then FlashRed runs.
        sequenceGoIn.Append(tentacles.transform.DOLocalMoveY(0f, 0.5f));
        
        sequenceGoIn.AppendCallback(()=>
            {
                FlashRed(isRed);
            });
    }
    
    private void ActiveFlash(bool isRed)
    {
        tentaclesFlash.gameObject.SetActive(true);
        
        tentaclesFlash.color = new Color(1, 1, 1, 0);

        if (isRed)
        {
            tentaclesFlash.material.SetColor(FLASH_COLOR, Color.red);
        }
        else
        {
            tentaclesFlash.material.SetColor(FLASH_COLOR, new Color(1, 1, 1, 0));
        }
    }
    
    private void HideFlash()
    {
        tentaclesFlash.gameObject.SetActive(false);
    }
    
    private void FlashRed(bool isRed)
    {
        ActiveFlash(false);
        
        // Six linear yoyo loops of 0.3 seconds end back at alpha 0. With the random delay of up to
        // 0.5 seconds, this flash finishes by 2.3 seconds.
        tentaclesFlash.DOFade(0.7f, 0.3f).SetLoops(6, LoopType.Yoyo).SetEase(Ease.Linear)
            .SetDelay(UnityEngine.Random.Range(0f, 0.5f)).OnComplete(HideFlash);
        
        // Tagged with this object so DOTween.Kill(this) in Hide stops it.
        var seq = DOTween.Sequence().SetId(this);
        
        seq.AppendInterval(2.3f);
        
        if (isRed)
        {
            seq.AppendCallback(()=>{ ActiveFlash(true); });
            
            // Starts at 2.3 seconds and lasts 4 × 0.3 = 1.2 seconds, so it ends at 3.5 seconds,
            // before Rotate starts at 3.6.
            seq.Append(tentaclesFlash.DOFade(0.7f, 0.3f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
                .OnComplete(HideFlash);
        }

        sequenceGoIn = DOTween.Sequence();
        
        sequenceGoIn.AppendInterval(3.6f);
        
        sequenceGoIn.AppendCallback(()=>
            {
                Rotate(isRed);
            });
    }
    
    private void Rotate(bool isRed)
    {
        // The mask is hidden for the whole path move and is shown again in RotateCompleted.
        tentaclesMask.gameObject.SetActive(false);
        
        // Moves the whole object through the path's waypoints in 3 seconds, in straight segments,
        // with an OutQuad ease.
        transform.DOPath(path.wps.ToArray(),
            3f, PathType.Linear, PathMode.Ignore, 5, Color.green)
                .SetEase(Ease.OutQuad).OnComplete(()=>
                    {
                        RotateCompleted(isRed);
                    });
    }
    
    private void RotateCompleted(bool isRed)
    {
        tentaclesMask.gameObject.SetActive(true);
        
        if (isRed)
        {
            var seq = DOTween.Sequence().SetId(this);
            
            seq.AppendCallback(()=>{ ActiveFlash(true); });
            
            // Six loops of 0.4 seconds give 2.4 seconds of flashing, plus a 0.5 second pause, so
            // Fire runs about 2.9 seconds after the path ends.
            seq.Append(tentaclesFlash.DOFade(0.7f, 0.4f).SetLoops(6, LoopType.Yoyo).SetEase(Ease.Linear)
                .OnComplete(HideFlash));
            
            seq.AppendInterval(0.5f);
            
            seq.AppendCallback(Fire);
        }
        else
        {
            // Non-red tentacles never fire. They wait 1 second and then retract.
            StartCoroutine(GoOut(1f, false));
        }
    }

    public IEnumerator GoOut(float waitTime, bool isRed)
    {
        yield return new WaitForSeconds(waitTime);
        
        // Slides the tentacle back down to the mask's y over 0.5 seconds, then returns the object
        // to the pool.
        tentacles.transform.DOLocalMoveY(tentaclesMask.transform.localPosition.y, 0.5f).OnComplete(ReturnToPool);
    }

    private void ReturnToPool()
    {
        transform.position = createPosition;
        
        gameLoop.objPool.ReturnObjectToPool(gameObject);
    }

    public void Fire()
    {
        if (!gameLoop.gameStarted)
        {
            return;
        }
        
        PersistentSingleton<SoundController>.Instance.PlayRandomSound(Global.SOUND_TYPE.SOUND_FLAME_THROWER);
        
        // Registered in gameLoop.metiors as well as taken from the pool.
        var bullet = gameLoop.objPool.GetObjectFromPool("Metior").GetComponent<MetiorScript>();
        
        gameLoop.metiors.Add(bullet);
        
        bullet.transform.position = fireStartPos.transform.position;
        
        // dir points from the pot to the bullet. Subtracting 90 degrees turns the bullet's local
        // up axis along dir: with the bullet straight above the pot, Atan2 gives 90 and the angle
        // becomes 0.
        var dir = bullet.transform.position - pot.transform.position;
        
        if (dir != Vector3.zero)
        {
            var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            angle -= 90f;
            bullet.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
        
        // moveToPosition resets speed to 0.2, so the speed of 0.4 has to be set after this call to
        // take effect.
        bullet.moveToPosition(pot.transform.position, true);

        bullet.speed = 0.4f;
        
        bullet.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        
        // Retracts 2 seconds after firing.
        StartCoroutine(GoOut(2f, true));
    }
    
    /// <summary>
    /// Abandons the tentacle mid-cycle, killing its sequences and the tweens on its transform and
    /// sprites.
    /// </summary>
    public void Hide()
    {
        // Kills the latest stored sequence, then every tween tagged with this object, then the
        // tweens on the transform, the tentacle sprite and the flash sprite.
        sequenceGoIn.Kill();
        DOTween.Kill(this);
        transform.DOKill();
        tentacles.transform.DOKill();
        tentaclesFlash.DOKill();
        
        // Stops a pending GoOut or RandomAnimation, so a later retract cannot return the object to
        // the pool a second time.
        StopAllCoroutines();
        
        gameLoop.objPool.ReturnObjectToPool(gameObject);
    }
}
