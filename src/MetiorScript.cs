/*
 * Moves a pooled meteor projectile toward a target. moveToPosition sets the target and starts the
 * per-step easing in FixedUpdate. A hit on an ExplosionCollider hides the meteor and awards
 * points, with more for meteors fired by tentacles.
 */
using UnityEngine;
using System.Collections;

public class MetiorScript : BulletScript
{
    public bool isTentacleBullet
    {
        get;
        set;
    }
    
    private Animator anim;
    
    public ParticleSystem fire;
    
    private Vector3 createPosition;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        
        createPosition = transform.position;
    }

    void FixedUpdate()
    {
        if (startMoving)
        {
            // Each step covers speed × deltaTime of the remaining distance, so the meteor slows as
            // it nears the target. At speed 0.4 and a step of 0.02 seconds, that is 0.8% per step.
            transform.localPosition = Vector3.Lerp(transform.localPosition, target, speed * Time.deltaTime);

        }
    }

    public void moveToPosition(Vector3 targetPosition, bool isEvent)
    {
        speed = 0.2f;
        
        target = targetPosition;
        
        startMoving = true;
        
        isTentacleBullet = isEvent;
    }

    public void Hide()
    {
        // Coroutines cannot start on an inactive object, so an already pooled meteor is left
        // alone.
        if (gameObject.activeInHierarchy)
        {
            startMoving = false;
            fire.Stop();
            StartCoroutine(waitToDeactive());
        }
    }


    IEnumerator waitToDeactive()
    {
        // Waits 0.1 seconds after stopping the fire particles, then restores the spawn position
        // and returns to the pool.
        yield return new WaitForSeconds(0.1f);
        
        transform.position = createPosition;
        
        gameLoop.objPool.ReturnObjectToPool(gameObject);
    }

    public void setToInactive()
    {
        anim.SetBool("destroy", false);
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "ExplosionCollider")
        {
            // Hide only stops movement and delays the return to the pool, so scoring below still
            // runs.
            Hide();

            if (isTentacleBullet)
            {
                // Tentacle meteors are worth 3 points and 10 credit, others 1 point.
                gameManager.IncreaseScore(3);
                
                gameManager.IncreaseCredit(10);
            }
            else
            {
                gameManager.IncreaseScore(1);
            }
        }
    }
}
