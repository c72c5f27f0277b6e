/*
 * Moves a pooled enemy in the pattern that Type selects, starting from Init and Animate. Type 1
 * bounces vertically, type 2 moves horizontally, type 3 follows PathDefinition points in Update,
 * and type 0 stays still. Init also clears old tweens, and if the player's isFreezeEnemy flag is
 * set it places a pooled ice effect over the enemy.
 */
using UnityEngine;
using DG.Tweening;
using MarchingBytes;

public class Jelly : MonoBehaviour {
    public bool active = false;
    public float zoomTime;
    public float zoomInSize;
    public float zoomOutSize;
    public float moveTime;
    public float top, bottom;
    PlayerController player;
    private EasyObjectPool objPool;
    void Start()
    {
        
    }

    public int Type
    {
        get;
        set;
    }

    public float time
    {
        get;
        set;
    }

    public float left
    {
        get;
        set;
    }

    public float right
    {
        get;
        set;
    }

    public float up
    {
        get;
        set;
    }

    public float down
    {
        get;
        set;
    }

    public int CurrentPoint { get; set; }

    public void Init()
    {
        objPool = GameObject.FindGameObjectWithTag("ObjectPool").GetComponent<EasyObjectPool>();

        if (player == null)
        {
            // The player is found once and kept when the object is reused from the pool, while the
            // pool itself is looked up on each Init.
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }

        // Kills tweens left on this pooled object from an earlier use before Animate starts new
        // ones.
        transform.DOKill();
        Animate();
        if (player.isFreezeEnemy)
        {
            GameObject ice = objPool.GetObjectFromPool("IceEffect");
            ice.transform.localScale = Vector3.one;
            ice.transform.position = transform.position;
            ice.GetComponent<Ice>().Shake();
        }
    }

    public void Animate()
    {
        switch (Type)
        {
            case 0:

                break;
            case 1:
                // Starts downward if the parent's local y is above the camera's orthographic size,
                // and upward otherwise; after that, GoUp and GoDown alternate through their
                // OnComplete callbacks.
                if (transform.parent.localPosition.y > Camera.main.orthographicSize)
                {
                    GoDown();
                }
                else
                {
                    GoUp();
                }
                break;
            case 2:
                // Heads left first when the enemy is right of the screen's centre: at x 3 with the
                // centre at 0, GoLeft runs.
                if(transform.position.x > Camera.main.ViewportToWorldPoint(new Vector3(0.5f,0,0)).x)
                {
                    GoLeft();
                }
                else
                {
                    GoRight();
                }
                break;
            case 3:
                CurrentPoint = 0;
                transform.position = Path.Points[CurrentPoint].transform.position;
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only type 3 moves here; a negative CurrentPoint or the freeze flag stops it.
        if (Type != 3 || CurrentPoint < 0 || player.isFreezeEnemy) { return; }
        Vector3 previousPosition = transform.position;
        if (fType == FollowType.MoveTowards)
        {
            transform.position = Vector3.MoveTowards(transform.position, Path.Points[CurrentPoint].transform.position, Time.deltaTime * Speed);
        }
        else if (fType == FollowType.Lerp)
        {
            // Lerp covers the fraction deltaTime*Speed of the remaining gap each frame, so it
            // slows near the point, while MoveTowards keeps a steady speed.
            transform.position = Vector3.Lerp(transform.position, Path.Points[CurrentPoint].transform.position, Time.deltaTime * Speed);
        }

        var distanceSquared = (transform.position - Path.Points[CurrentPoint].transform.position).sqrMagnitude;

        // Distances are compared squared to avoid a square root: with 0.1, a point counts as
        // reached within a squared distance of 0.01.
        if (distanceSquared < MaxDistanceToGoal * MaxDistanceToGoal)
        {
            CurrentPoint++;
        }

        // After the last point the index wraps to 0, so the path loops.
        if (CurrentPoint >= Path.Points.Length)
        {
            CurrentPoint = 0;
        }

        Vector3 newPosition = transform.position;
        CurrentSpeed = (newPosition - previousPosition) / Time.deltaTime;
    }

    public enum FollowType
    {
        MoveTowards,
        Lerp
    }

    public PathDefinition Path;
    public Vector3 CurrentSpeed;
    public FollowType fType;
    public float Speed = 1f;
    public float MaxDistanceToGoal = .1f;

    public void GoLocalUp()
    {
        if (player == null) return;
        if (active && !player.isFreezeEnemy)
        {
            // GoLocalUp and GoLocalDown start each other on completion, looping between top and
            // bottom until active is false or enemies are frozen; ZoomIn and ZoomOut loop the same
            // way on the y scale.
            transform.DOLocalMoveY(top, moveTime).OnComplete(GoLocalDown);
        }
    }

    public void GoLocalDown()
    {
        if (player == null) return;
        if (active && !player.isFreezeEnemy)
        {       
            transform.DOLocalMoveY(bottom, moveTime).OnComplete(GoLocalUp);
        }
    }

    public void ZoomIn()
    {
        if (active && !player.isFreezeEnemy)
        {
            transform.DOScaleY(zoomInSize, zoomTime).OnComplete(ZoomOut);
        }
    }

    public void ZoomOut()
    {
        if (active && !player.isFreezeEnemy)
        {
                transform.DOScaleY(zoomOutSize, zoomTime).OnComplete(ZoomIn);
        }
    }

    public void GoLeft()
    {
        if (active)
        {
            // The left-right and up-down loops check only active, not the freeze flag.
            transform.DOMoveX(left, time).OnComplete(GoRight).SetEase(Ease.Linear);
        }
    }

    public void GoRight()
    {
        if (active)
        {
            transform.DOMoveX(right, time).OnComplete(GoLeft).SetEase(Ease.Linear);
        }
    }

    public void GoUp()
    {
        if (active)
        {
            transform.DOMoveY(up, time).OnComplete(GoDown).SetEase(Ease.Linear);
        }
    }

    public void GoDown()
    {
        if (active)
        {
            transform.DOMoveY(down, time).OnComplete(GoUp).SetEase(Ease.Linear);
        }
    }

    private void OnDisable()
    {
        // Pausing keeps tweens idle while the object sits in the pool; Init kills them when the
        // object is reused.
        transform.DOPause();
    }
}
