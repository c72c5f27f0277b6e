/*
 * Spawns a meteor above the view. Init caches the pool, player, camera bounds and animator, then
 * Fly places the meteor three units above the camera's top edge, aims it toward the bottom edge,
 * shows a warning and plays a sound. Until Flick sets canFall two seconds later, the meteor is
 * held at that height relative to the camera. Afterwards it starts moving once it is within 20
 * units above the player, and it returns to the pool once it is 30 units below the player.
 */
using System.Collections;
using UnityEngine;
using MarchingBytes;

public class Meteor : MonoBehaviour
{
    public float speed;
    public GameObject notice;

    private PlayerController player;
    CameraBounds cameraBounds;
    Vector3 direction;
    Animator animator;
    Vector3 keepPosition;
    bool isActive;
    public bool canFall { get; set; }

    private EasyObjectPool objPool;
    private void Start()
    {
        
    }

    public void Init()
    {
        isActive = false;

        objPool = GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>();

        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }

        if (cameraBounds == null)
        {
            cameraBounds = Camera.main.gameObject.GetComponent<CameraBounds>();
        }

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        Fly();
    }

    public void Fly()
    {
        gameObject.SetActive(true);
        notice.SetActive(true);

        canFall = false;
        
        isActive = false;

        Vector3 position = new
        Vector3(transform.position.x, Camera.main.transform.position.y + cameraBounds.topEdge + 3, 0);

        Vector3 target = new
        Vector3(position.x, Camera.main.transform.position.y + cameraBounds.bottomEdge, 0);

        // The target shares x with the start, so when the top lies above the bottom the direction
        // is (0,-1,0); Atan2 then gives -90 degrees, and adding 90 leaves the rotation at zero.
        direction = (target - position).normalized;

        transform.position = position;

        if (direction != Vector3.zero)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
        }

        PersistentSingleton<SoundController>.Instance.PlaySound("Meatball");

        StartCoroutine(Flick());
    }

    void Update()
    {
        if (canFall)
        {
            if (!isActive)
            {
                // Movement starts once the meteor is less than 20 units above the player, and
                // stays on after that.
                if (transform.position.y - player.transform.position.y < 20)
                {
                    isActive = true;
                }
            }

            if (isActive)
            {
                transform.position += direction * speed * Time.deltaTime;
            }
        }
        else
        {
            // Before falling, the meteor's y is pinned every frame so it rides along with the
            // camera.
            keepPosition = transform.position;
            keepPosition.y = Camera.main.transform.position.y + cameraBounds.topEdge + 3;

            transform.position = keepPosition;
        }
        if (transform.position.y < player.transform.position.y - 30)
        {
            objPool.ReturnObjectToPool(gameObject);
        }
    }

    IEnumerator Flick()
    {
        yield return new WaitForSeconds(2f);
        notice.SetActive(false);
        canFall = true;
    }

    public void StopAnimation()
    {
        animator.enabled = false;
    }

    public void PlayAnimation()
    {
        animator.speed = 1;
        animator.enabled = true;
    }
}
